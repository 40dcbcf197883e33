using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIDAVIK_JSON_1_0
{
    /// <summary>
    /// One catalogue entry in the 1.0 schema. A new template already holds one video, its extData
    /// and two icons, which writing an entry back fills in; parsed lists replace them.
    /// </summary>
    public class BRIDAVIK_VIDEODATA_TEMPLATE
    {
        public int id;
        public string title;
        public string author;
        public string description;

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<BRIDAVIK_CAMERAS_ANDROID> videoData = new List<BRIDAVIK_CAMERAS_ANDROID> { new BRIDAVIK_CAMERAS_ANDROID() };

        public BRIDAVIK_EXTDATA extData = new BRIDAVIK_EXTDATA();

        /// <summary>
        /// Named images: "thumbnail" and "detail".
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<BRIDAVIK_ICON_ANDROID> icons = new List<BRIDAVIK_ICON_ANDROID> { new BRIDAVIK_ICON_ANDROID(), new BRIDAVIK_ICON_ANDROID() };
    }
}
