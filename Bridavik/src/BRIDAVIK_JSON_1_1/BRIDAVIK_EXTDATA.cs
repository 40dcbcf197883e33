namespace BRIDAVIK_JSON_1_1
{
    /// <summary>
    /// The availability of a 1.1 entry; it is read for catalogue data only.
    /// </summary>
    public class BRIDAVIK_EXTDATA
    {
        public bool stream_available;
        public bool download_available;
    }
}
