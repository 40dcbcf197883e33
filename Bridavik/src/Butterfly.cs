/*
 * Flies a butterfly around the world origin on a randomized elliptical loop, bobbing up and down
 * and yawing with its heading. Its wing animation plays faster the higher it is.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour
{
	float radius;
	float speed;
	float direction;
	float vertSpeed;
	
	float acc;
	
	float angle;
	
	void Start()
	{
		radius = 6f + Random.value * 10f;
		
		// speed can be positive or negative..?
		speed = 0.001f + Random.value * 0.001f;
		if(Random.value > 0.5f)
			speed *= -1f;
			
		direction = speed > 0 ? 1f : -1f;
		// random starting spot..
		angle = Random.value * Mathf.PI * 2f;

		vertSpeed  = 2.13f + Random.value * 1.43f;
		
		animState = GetComponent<Animation>()["Take 001"];
	}
	
	AnimationState animState;
	
	void Update()
	{
		// speed is at most 0.002 in size, so acc stays very near 1.5. The angle advances per
		// frame, not per second.
		acc = 1.5f - Mathf.Sin(speed  *  0.34f);
		
		angle += speed * acc;
		
		float x = Mathf.Cos(angle) * radius ;
		// vertSpeed (2.13–3.56) sets how many vertical bobs happen per lap.
		float y  = Mathf.Cos(angle * vertSpeed) * 2f;
		float z = Mathf.Sin(angle) * radius * 1.33f;
		
		transform.position = new Vector3(x, y, z);
		
		transform.rotation = Quaternion.Euler(0f, (angle * direction + Mathf.PI) * Mathf.Rad2Deg, 0f);
		
		// y runs from -2 to 2, so the animation is floored at 0.5 speed and peaks at 2 at the top
		// of the bob.
		animState.speed = Mathf.Max(0.5f, y);
	}
	
}
