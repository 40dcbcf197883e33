namespace IVR
{
    /// <summary>
    /// A version number in three parts, Max.Middle.Min.
    /// </summary>
    public class VersionContext
    {
        public int Max;
        public int Middle;
        public int Min;
    }
}
