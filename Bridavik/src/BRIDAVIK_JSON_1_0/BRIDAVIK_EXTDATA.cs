namespace BRIDAVIK_JSON_1_0
{
    /// <summary>
    /// Availability, regions, platforms and countdowns of a 1.0 entry. Region and platform codes
    /// are compared exactly; dates are texts that DateTime parses.
    /// </summary>
    public class BRIDAVIK_EXTDATA
    {
        public bool stream_available;
        public bool download_available;

        public string[] region_whitelist;
        public string[] region_blacklist;
        public string[] platform_blacklist;

        public string available_date;
        public bool use_countdown;
        public string countdown_text;

        public string available_until_date;
        public bool use_countdown_end;
        public string countdown_end_text;
        public string countdown_after_text;

        public bool disable_controls;
        public bool one_time_view;
    }
}
