/*
 * Places one video thumbnail on a curved wall around the grid centre and animates its focus, fade
 * and tilt every frame. Setup binds it to a Tab slot, the grid geometry and optional VideoData,
 * and must run before Update, which reads the Tab's animated row and column. Camera fades set
 * gridFocus, Focus and Blur set targetFocus, and CreateTab and DestroyTab tween selfAlpha. The
 * material setters cache the last value they wrote to skip repeated shader writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tile : MonoBehaviour, IFadeable, IFocusable
{
	Tab tab;

	VideoData data;

	public VideoData Data {
		get { return data; }
	}

	GridProperties properties;
	float gridFocus = 1;
	float focus = 0;
	float targetFocus = 0;

	float selfAlpha;
	float maxTilt = .2f;

	string url;
	int index;

	public Material emptyMaterial;
	public Material defaultMaterial;

	static float PI2 = Mathf.PI * 2;
	static float PIh = Mathf.PI / 2;
	RawImage rawImg;


	void Start() {
		CameraControl.RegisterFadeable(this);
	}

	public void Setup(Tab _tab, GridProperties _properties, VideoData _data)
	{
        
		tab = _tab;
		// Row-major index of the tab's top-left cell: col.min 2 and row.min 1 with 4 columns gives
		// 6.
		index = tab.col.min + tab.row.min * _properties.numCols;
		properties = _properties;
		data = _data;
        
		// Each tile gets its own material copy, so setting shader values on one tile leaves tiles
		// that share defaultMaterial unchanged.
		GetComponent<RawImage>().material = new Material(defaultMaterial);
		if (data != null) {
			tab.isActive = true;
		} else {
			tab.isActive = false;
		}

		rawImg = GetComponent<RawImage> ();
        
        
		if (data != null)
			rawImg.texture = BridavikCaching2.GetVideoThumbIcon(data.data.id);
	}

	/// <summary>
	/// Focus closes 10% of the remaining gap each frame, so how fast it eases depends on frame
	/// rate.
	/// </summary>
	void Update()
	{
		// update focus
		focus += (targetFocus - focus) * .1f;

		// grid uses the full sphere.  ignore detail values.
		float gridMix = 1 - gridFocus;

		// position
		float shiftCol = -(tab.AnimCol - properties.midCol);
		float shiftRow = -(tab.AnimRow - properties.midRow);

		// radius
		float r = properties.sRadius + gridMix * 10;

		//z offset
		float z = -r + gridMix * properties.sGridDetailDistance;
        
        // A tile fading out is pushed back by up to 0.33 in z.
        float moveZ = (1 - selfAlpha) * .33f;

		// zoom out on big tabs
		float zoomR = r + gridFocus * focus * selfAlpha * -.2f;
        
		// theta is the angle
		float theta = PI2 / (PI2 * r / properties.sWidth) * shiftCol;

		// Theta reduces to shiftCol * sWidth / r, the arc angle for shiftCol column widths. Tilt
		// peaks halfway through a focus change and is zero at focus 0 and 1.
		float tiltZ = Mathf.Sin(focus * Mathf.PI) * -maxTilt;

		// Adding pi/2 puts theta 0 straight ahead, so the centre column sits at x 0, and with
		// gridMix 0 and focus 0 its z is -r + r + moveZ.
		float x = Mathf.Cos(PIh + theta) * zoomR;
		float y = shiftRow * properties.sHeight;
		z += Mathf.Sin(PIh + theta) * zoomR  + moveZ; 

		transform.localPosition = new Vector3(x, y, z);
		transform.localRotation = Quaternion.Euler(
			Mathf.Rad2Deg * tiltZ, 
			Mathf.Rad2Deg * -theta, 
			0
		);

		// Brightness falls toward 0.1 as gridFocus drops to 0.
		float brightness =  Mathf.Lerp(.1f, 1, gridFocus);
		float alpha =  Mathf.Lerp(1, 1, gridFocus) * selfAlpha;
		
		SetBrightness(brightness);
		SetAlpha(alpha);
		SetTintSelectedOutline(focus);
	}

	float lastAlpha = -1;
	public void SetAlpha(float val)
	{
		// Starting the cache at -1 makes the first call write. After that, values approximately
		// equal to the last one skip the material update.
		if (Mathf.Approximately(lastAlpha, val)) {
			return;
		}
		lastAlpha = val;
		Color col = new Color(1, 1, 1, val);
		rawImg.material.SetColor("_Color", col);
	}


	float lastTintSelectedOutline = -1;
	public void SetTintSelectedOutline(float val)
	{
		if (Mathf.Approximately(lastTintSelectedOutline, val)) {
			return;
		}
		lastTintSelectedOutline = val;
		rawImg.material.SetFloat("_OutlineMix", lastTintSelectedOutline);
	}


	float lastBrightness = -1;
	public void SetBrightness(float val)
	{
		if (Mathf.Approximately(lastBrightness, val)) {
			return;
		}
		lastBrightness = val;

		rawImg.material.SetFloat("_Brightness", lastBrightness);
	}



	public void Fade(float normCameraPosition, float normCameraPath)
	{
		// Camera position 0 gives full grid focus and 1 gives none.
		gridFocus = 1 - normCameraPosition;
	}

	public void ReachedDetail()
	{

	}

	public void ReachedGrid()
	{
        
	}

	public void Blur()
	{
		targetFocus = 0;
	}

	public void Focus()
	{
        // A tile with no data never gains focus, so it never tilts or shows the outline.
        if(data != null)
		    targetFocus = 1;
        
	}

	public Vector3 position
	{
		get { return transform.position; }
	}


	/// <summary>
	/// Callback for the LeanTween value. Update reads selfAlpha on the next frame.
	/// </summary>
	void onAlpha(float a)
	{
		selfAlpha = a;
	}

	/// <summary>
	/// Id of the running alpha tween. It is cancelled before each new tween starts.
	/// </summary>
	int alphaTween;

	public void CreateTab(float delay=0)
	{
		float duration = .4f;

		// Tweening from the current selfAlpha lets a create interrupt a destroy without a jump;
		// the interrupted tween is cancelled so only one writes selfAlpha.
		LeanTween.cancel(alphaTween);
		alphaTween = LeanTween.value(gameObject, onAlpha, selfAlpha, 1, duration)
			.setEase(LeanTweenType.easeOutCubic)
			.setDelay(delay).id;
	}

	/// <summary>
	/// Works like CreateTab but fades selfAlpha to 0. The delay lets callers stagger tiles.
	/// </summary>
	public void DestroyTab(float delay=0)
	{
		float duration = .4f;
		LeanTween.cancel(alphaTween);
		alphaTween = LeanTween.value(gameObject, onAlpha, selfAlpha, 0, duration)
			.setEase(LeanTweenType.easeOutCubic)
			.setDelay(delay).id;
	}
}
