namespace BRIDAVIK_JSON_1_0
{
    /// <summary>
    /// A message shown once the catalogue has loaded. The buttons are texts such as "OK"; only
    /// "OK" gives a button.
    /// </summary>
    public class BRIDAVIK_ANNOUNCEMENT
    {
        public int id;
        public string title;
        public string description;
        public bool showOnce;
        public bool show;
        public string buttonA;
        public string buttonB;
        public string buttonC;
    }
}
