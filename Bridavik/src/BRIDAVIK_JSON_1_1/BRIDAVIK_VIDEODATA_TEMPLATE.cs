using System.Collections.Generic;

namespace BRIDAVIK_JSON_1_1
{
    /// <summary>
    /// One catalogue entry in the 1.1 schema. Only videoData[0] is read. Both lists start empty,
    /// because writing an entry back adds its video and icons to a new template.
    /// </summary>
    public class BRIDAVIK_VIDEODATA_TEMPLATE
    {
        public int id;
        public string title;
        public string author;
        public string description;

        /// <summary>
        /// The folder of a downloaded entry's files, relative to its JSON file.
        /// </summary>
        public string path;

        public List<BRIDAVIK_CAMERAS_ANDROID> videoData = new List<BRIDAVIK_CAMERAS_ANDROID>();
        public BRIDAVIK_EXTDATA extData;

        /// <summary>
        /// Named images: "u_thumb_main"/"u_thumb_detail", falling back to "ac_thumb_main"/"ac_thumb_detail".
        /// </summary>
        public List<BRIDAVIK_ICON_ANDROID> icons = new List<BRIDAVIK_ICON_ANDROID>();
    }
}
