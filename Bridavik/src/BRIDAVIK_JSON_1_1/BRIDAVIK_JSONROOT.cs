using System.Collections.Generic;

namespace BRIDAVIK_JSON_1_1
{
    /// <summary>
    /// The root of a 1.1 catalogue: only the list of videos; 1.1 carries no announcement.
    /// </summary>
    public class BRIDAVIK_JSONROOT
    {
        public List<BRIDAVIK_VIDEODATA_TEMPLATE> videoData;
    }
}
