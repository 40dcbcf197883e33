// Stand-in for Unity's UI Text: a graphic showing a string.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
    }
}
