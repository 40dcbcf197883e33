/*
 * Draws a ring button as a LineRenderer circle holding either an uppercase text label or an icon
 * texture, and shows focus by swapping ring and fill colours and easing the ring and content
 * toward the viewer. Awake finds the child objects and draws the first ring, and Toggle does
 * nothing before that. SetStartEnd redraws only the arc between two fractions of the turn, which
 * is how a tween elsewhere animates a partial ring.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class CircleButton : MonoBehaviour, IFocusable {

	public string label;
	public Texture icon;
	public Image circle_white;
	public Image circle_fill;

    public float radius = 0.18f;
	public float fontSize = 8;

	private float circumference;
	private float thickness = 0.005f;
	private int resolution = 40;

	private bool hasIcon;
	private bool initialized;

	private LineRenderer line;
	private TextMeshProUGUI labelHolder;
	private Transform iconHolder;
	private List<Vector3> positions;

	private float start;
	private float end = 1;

	private Color regular = new Color(1,1,1);
	private Color selected = ColorUtil.HexToColor("#36b8b7");

	private float hover;
	private float hoverTarget;

    public string _label
    {
        get { return labelHolder.text; }
        set { SetLabel(value); }
    }

	void Awake(){
        line = transform.Find("baseCircle").GetComponent<LineRenderer>();
		labelHolder = transform.Find("Canvas/label-pro").GetComponent<TextMeshProUGUI>();
		iconHolder = transform.Find("icon");

		line.SetWidth(thickness, thickness);
		line.SetVertexCount(resolution);
		labelHolder.fontSize = fontSize;
		positions = new List<Vector3>();

		// Slightly more than one turn in radians: with 40 vertices the last one, i = 39, lands at
		// 39/40 × 41/40 = 1599/1600 of a full circle, so the full ring nearly closes.
		circumference = 2*Mathf.PI/resolution*(resolution+1);
		for(int i=0; i<resolution; i++)
		{
			positions.Add(new Vector3());
		}

		if(label != null && label != string.Empty)
			SetLabel(label);

		// When both label and icon are set, the icon wins, because SetIcon runs second and hides
		// the label.
		if(icon != null)
			SetIcon(icon);

		Draw();

		initialized = true;
	}

    public CircleButton SetLabel(string l){
		this.labelHolder.text = l.Replace("%","\n").ToUpper(); //hacky line breaks
		labelHolder.gameObject.SetActive(true);
		iconHolder.gameObject.SetActive(false);
		hasIcon = false;
		return this;
	}

    private CircleButton SetIcon(Texture iconTexture){
		iconHolder.GetComponent<Renderer>().material.mainTexture = iconTexture;
		labelHolder.gameObject.SetActive(false);
		hasIcon = true;
		return this;
	}

    private CircleButton SetRadius(float r){
		this.radius = r;
		Draw();
		return this;
	}

    public void SetStartEnd(float start, float end){
		this.start = start;
		this.end = end;
		Draw();
	}

    public void CreateTab(float delay = 0){}
    
    public void DestroyTab(float delay = 0){}

    public void Focus(){
		Toggle(true);
	}

    public void Blur(){
		Toggle(false);
	}

    public Vector3 position { get { return transform.position; } }

	private void Toggle(bool select){
		if(!initialized)
			return;

		Color ringColor = select ? selected : regular;
		// Ring and fill swap colours, so a focused button has a ring in the selected colour over a
		// white fill, and an unfocused one the reverse.
		Color fillColor = !select ? selected : regular;
		line.material.color = ringColor;
		circle_white.color = ringColor;
		circle_fill.color = fillColor;
		if(!hasIcon)
			labelHolder.color = ringColor;
		else
			iconHolder.GetComponent<Renderer>().material.SetColor("_Tint", ringColor);
		hoverTarget = (select) ? 1 : 0;
	}

	private void Draw(){
			for(int i=0; i < resolution; i++)
			{
				Vector3 pos = positions[i];
				// Each vertex maps its share of the loop into the range start to end: with start
				// 0.25 and end 0.75, vertex 20 sits at 0.25 + 0.5 × 0.5 = 0.5 of the turn.
				float angle = (float)i/resolution;
				angle = start + angle*(end-start);
				angle *= circumference;

                float x = radius*Mathf.Cos(angle);
                float y = radius*Mathf.Sin(angle);
				
				pos.Set(x, y, 0);
				line.SetPosition(i, pos);
			}
	}
	
	// Update is called once per frame
	void Update () {
		// Eases hover by 10% of the remaining gap per frame, so moving from 0 toward 1 it reads
		// 0.1, then 0.19, then 0.271.
		hover += (hoverTarget - hover)*0.1f;
		line.transform.localPosition = new Vector3(0,0,hover*-0.05f);
        if (!hasIcon)
        {
            labelHolder.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, hover * -0.025f);
        } else
        {
            iconHolder.localPosition = new Vector3(0, 0, hover * -0.025f);
        }
	}
}
