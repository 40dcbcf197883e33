/*
 * Turns a pair of MEDIAPLAYER_ERROR codes into text and holds the AVPLAYER_EOF constant.
 */
using System;

namespace Bridavik
{
    public class BridavikStandaloneVideoPlayerLibrary
    {
        public const int AVPLAYER_EOF = -0x20464F45;

        /// <summary>
        /// Joins the names of both codes with a space. The first switch knows three codes and the
        /// second knows four, and any other code prints as "Unknown error " plus the enum value.
        /// For example, MEDIA_ERROR_UNKNOWN with MEDIA_ERROR_IO gives "MEDIA_ERROR_UNKNOWN
        /// MEDIA_ERROR_IO".
        /// </summary>
        public static string GetErrorString(MEDIAPLAYER_ERROR iCode, MEDIAPLAYER_ERROR iCodeExtra)
        {
            string str = String.Empty;
            switch (iCode)
            {
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK: str = "MEDIA_ERROR_NOT_VALID_FOR_PROGRESSIVE_PLAYBACK"; break;
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_SERVER_DIED: str = "MEDIA_ERROR_SERVER_DIED"; break;
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN: str = "MEDIA_ERROR_UNKNOWN"; break;
                default: str = "Unknown error " + iCode; break;
            }
            str += " ";
            switch (iCodeExtra)
            {
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_IO: str += "MEDIA_ERROR_IO"; break;
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_MALFORMED: str += "MEDIA_ERROR_MALFORMED"; break;
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_TIMED_OUT: str += "MEDIA_ERROR_TIMED_OUT"; break;
                case MEDIAPLAYER_ERROR.MEDIA_ERROR_UNSUPPORTED: str += "MEDIA_ERROR_UNSUPPORTED"; break;
                default: str += "Unknown error " + iCodeExtra; break;
            }
            return str;
        }
    }
}
