using System.Collections.Generic;

namespace BRIDAVIK_JSON_1_0
{
    /// <summary>
    /// The root of a 1.0 catalogue: the start-up announcement and the list of videos.
    /// </summary>
    public class BRIDAVIK_JSONROOT
    {
        public BRIDAVIK_ANNOUNCEMENT announcement;
        public List<BRIDAVIK_VIDEODATA_TEMPLATE> videoData;
    }
}
