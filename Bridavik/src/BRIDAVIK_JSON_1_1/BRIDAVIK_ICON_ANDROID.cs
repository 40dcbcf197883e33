namespace BRIDAVIK_JSON_1_1
{
    /// <summary>
    /// A named image url of an entry.
    /// </summary>
    public class BRIDAVIK_ICON_ANDROID
    {
        public string name;
        public string url;
    }
}
