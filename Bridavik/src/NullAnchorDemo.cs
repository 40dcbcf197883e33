using UnityEngine;
using UnityEngine.UI;

public class NullAnchorDemo : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// 空按钮单击事件
    /// </summary>
    void AnchorWidget_OnNullClickEvent(GameObject go)
    {
        // Writes to the first active Text here or in children; throws if none exists.
        Text _text = GetComponentInChildren<Text>();
        _text.text = "OnClick";
    }
    // Update is called once per frame
    void Update()
    {

    }
}
