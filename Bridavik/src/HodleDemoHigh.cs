/*
 * Demo panel that reports VR pointer events on a child Text: hover state with the hit point,
 * clicks, and drag direction with a running counter. Start attaches four handlers to this object's
 * VREventListener. While the object is enabled, the listener's panel stays locked; it is unlocked
 * again on disable or destroy. Any key event hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class HodleDemoHigh : MonoBehaviour
{

    private Text mText;
    /// <summary>
    /// Counts drag events for the life of the component and is shown after each drag label; it is
    /// never reset.
    /// </summary>
    int k;
    // Use this for initialization

    void Awake()
    {
        // Cached here because OnEnable and Update use mText, and OnEnable can run before Start.
        mText = GetComponentInChildren<Text>();
    }

    void Start()
    {
        VREventListener.Get(gameObject).onHover = OnHover_Event;
        VREventListener.Get(gameObject).OnClickEvent = AnchorWidegt_OnClickEvent;
        VREventListener.Get(gameObject).onDrag = Anchor_OnDrag;
        VREventListener.Get(gameObject).onKey = OnKey_Event;
       
    }

    private void OnKey_Event(GameObject sender, KeyCode code)
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        mText.text = string.Empty;
        VREventListener.Get(gameObject).m_panel.SetPanelLock(true);
    }

    bool m_focus = false;
    // Update is called once per frame
    void Update()
    {
        if (m_focus)
        {
            // Rewrites the text each frame while focused, so the shown hit point follows the
            // pointer between hover events.
            mText.text = "onHover " + m_focus + " " + VREventListener.Get(gameObject).hitPoint;
        }
    }

    void OnDisable()
    {
        VREventListener.Get(gameObject).m_panel.SetPanelLock(false);
    }

    void OnDestroy()
    {
        VREventListener.Get(gameObject).m_panel.SetPanelLock(false);
    }

    void OnHover_Event(GameObject go, bool state)
    {
        mText.text = "OnHover " + state;
        m_focus = state;
        // Overwrites the assignment two lines up, so only this text is ever visible.
        mText.text = "onHover " + state + " " + VREventListener.Get(gameObject).hitPoint;
    }

    void AnchorWidegt_OnClickEvent(GameObject go)
    {
        Text _text = GetComponentInChildren<Text>();
        // A null sender is treated as a miss: it hides this object instead of reporting a click.
        if (go)
        {
            _text.text = "OnClick";
        }
        else
        {
            _text.text = "Null OnClick";
            gameObject.SetActive(false);
            Debug.Log("gameObject.SetActive(false);");
        }
    }

    void Anchor_OnDrag(GameObject go, Vector2 delta)
    {
        Text _text = GetComponentInChildren<Text>();
        // A positive delta.x picks the first label; zero or a negative value picks the second.
        _text.text = "onDrag " + (delta.x > 0 ? "后" : "前") + "," + k;
        k++;
    }

}
