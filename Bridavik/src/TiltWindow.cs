/*
 * Tilts this object toward the mouse, easing the rotation and limiting it to range degrees per
 * axis.
 */
using UnityEngine;

public class TiltWindow : MonoBehaviour
{
	public Vector2 range = new Vector2(5f, 3f);

	Transform mTrans;
	Quaternion mStart;
	Vector2 mRot = Vector2.zero;

	void Start ()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}

	void Update ()
	{
		Vector3 mpos = Input.mousePosition;
		float halfWidth = Screen.width * 0.5f;
		float halfHeight = Screen.height * 0.5f;

		// Maps the cursor to -1..1 from screen centre; at the right edge x is 1, giving range.x
		// yaw.
		float x = Mathf.Clamp((mpos.x - halfWidth) / halfWidth, -1f, 1f);
		float y = Mathf.Clamp((mpos.y - halfHeight) / halfHeight, -1f, 1f);
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), Time.deltaTime * 5f);

		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * range.y, mRot.x * range.x, 0f);
	}
}
