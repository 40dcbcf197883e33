namespace BRIDAVIK_JSON_1_0
{
    /// <summary>
    /// A named image url of a 1.0 entry.
    /// </summary>
    public class BRIDAVIK_ICON_ANDROID
    {
        public string name;
        public string url;
    }
}
