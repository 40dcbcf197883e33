// Stand-in for TextMesh Pro's TextMeshProUGUI: a UI graphic showing a string at a font size.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public float fontSize = 36f;
    }
}
