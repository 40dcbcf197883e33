/*
 * Turns catalog JSON into video entries. BRIDAVIK_JSONDATA.Deserialize parses the text with
 * Newtonsoft into the 1.1 root type and then hands each video template to a fresh
 * BRIDAVIK_VIDEODATA. That entry's INIT_1_0 or INIT_1_1 copies the template's fields and returns
 * false to reject the entry: on a ban stored in PlayerPrefs, on missing required fields, on any
 * exception, and for 1.0 data also on region or platform filters. Only accepted entries are added
 * to the list. Each entry records which schema filled it, and ToJSONString writes it back in that
 * same schema; MergeDownloadData and RevertToRemoteData switch the entry's local video path
 * between a downloaded copy and the remote stream.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BRIDAVIK_JSON_1_1;


/// <summary>
/// Declares no members.
/// </summary>
public class BridavikJsonManager : MonoBehaviour {

}

[Serializable]
public class BRIDAVIK_JSONDATA
{
    /// <summary>
    /// Records which schema last filled this object; Deserialize always goes through INIT_1_1 and
    /// so sets 1.1.
    /// </summary>
    public JSONVERSIONS jsonVersion = JSONVERSIONS.BRIDAVIK_JSON_1_1;

    /// <summary>
    /// The announcement fields are filled only by INIT_1_0; INIT_1_1 leaves them at these defaults.
    /// </summary>
    public int announcement_id;
    public string announcement_title = string.Empty;
    public string announcement_description = string.Empty;
    public bool announcement_showOnce = false;
    public bool announcement_show = false;
    public ErrorButtonAction announcement_buttonA = ErrorButtonAction.None;
    public ErrorButtonAction announcement_buttonB = ErrorButtonAction.None;
    public ErrorButtonAction announcement_buttonC = ErrorButtonAction.None;

    /// <summary>
    /// Entries are appended and the list is never cleared, so deserializing twice into the same
    /// object duplicates them.
    /// </summary>
    public List<BRIDAVIK_VIDEODATA> videoData = new List<BRIDAVIK_VIDEODATA>();

    /// <summary>
    /// Returns false only when parsing yields null; malformed JSON makes JsonConvert throw instead.
    /// INIT_1_1 does not read isRemoteData, and every entry is initialized with remoteData true.
    /// </summary>
    public bool Deserialize(string json, bool isRemoteData = false)
    {
        BRIDAVIK_JSONROOT JsonObject = JsonConvert.DeserializeObject<BRIDAVIK_JSONROOT>(json);
        

        if (JsonObject != null)
        {
            INIT_1_1(JsonObject, isRemoteData);
            return true;
        }
        else
        {
            return false;
        }
    }
   
    /// <summary>
    /// The match is exact and case-sensitive: "OK" gives OK, while "ok", "NONE", null, empty or any
    /// other text gives None. The null test comes before ToUpper, so a null never reaches that
    /// call.
    /// </summary>
    public ErrorButtonAction buttonStringToAction(string buttonText)
    {
        if (buttonText == "OK")
        {
            return ErrorButtonAction.OK;
        }
        else if (buttonText == null || buttonText == string.Empty || buttonText.ToUpper() == "NONE")
        {
            return ErrorButtonAction.None;
        } else
        {
            return ErrorButtonAction.None;
        }
    }

    /// <summary>
    /// Copies the announcement block and then builds entries tagged 1.0. Because each entry is
    /// initialized with remoteData true, the final availability check in
    /// BRIDAVIK_VIDEODATA.INIT_1_0 never rejects them.
    /// </summary>
    public void INIT_1_0(BRIDAVIK_JSON_1_0.BRIDAVIK_JSONROOT data, bool isRemoteData)
    {
        jsonVersion = JSONVERSIONS.BRIDAVIK_JSON_1_0;

        announcement_id = data.announcement.id;
        announcement_title = data.announcement.title;
        announcement_description = data.announcement.description;
        announcement_showOnce = data.announcement.showOnce;
        announcement_show = data.announcement.show;
        announcement_buttonA = buttonStringToAction(data.announcement.buttonA);
        announcement_buttonB = buttonStringToAction(data.announcement.buttonB);
        announcement_buttonC = buttonStringToAction(data.announcement.buttonC);

        foreach (BRIDAVIK_JSON_1_0.BRIDAVIK_VIDEODATA_TEMPLATE VideoTemplate in data.videoData)
        {

            BRIDAVIK_VIDEODATA entry = new BRIDAVIK_VIDEODATA();
            entry.JSONVersion = JSONVERSIONS.BRIDAVIK_JSON_1_0;
            entry.isRemoteData = true;
            // A rejected template is dropped silently, with no error raised to the caller.
            if (entry.INIT_1_0(VideoTemplate, true))
                videoData.Add(entry);

        }

    }

    /// <summary>
    /// Reads only the video list; announcements are ignored for the 1.1 schema.
    /// </summary>
    public void INIT_1_1(BRIDAVIK_JSON_1_1.BRIDAVIK_JSONROOT data, bool isRemoteData)
    {

        jsonVersion = JSONVERSIONS.BRIDAVIK_JSON_1_1;
        foreach (BRIDAVIK_JSON_1_1.BRIDAVIK_VIDEODATA_TEMPLATE VideoTemplate in data.videoData)
        {

            BRIDAVIK_VIDEODATA entry = new BRIDAVIK_VIDEODATA();
            entry.JSONVersion = JSONVERSIONS.BRIDAVIK_JSON_1_1;
            entry.isRemoteData = true;
            if (entry.INIT_1_1(VideoTemplate, true))
                videoData.Add(entry);
        }
    }
}

[Serializable]
public class BRIDAVIK_VIDEODATA
{
    /// <summary>
    /// Chooses the output format used by ToJSONString.
    /// </summary>
    public JSONVERSIONS JSONVersion = JSONVERSIONS.BRIDAVIK_JSON_1_1;

    public int id;
    /// <summary>
    /// contentDownloaded is set to true by MergeDownloadData.
    /// </summary>
    public bool contentDownloaded = false;
    public bool contentDownloading = false;
    public bool assetsDownloaded = false;

    public string videoHD = string.Empty;
    public string video_formatHD = string.Empty;
    public string video = string.Empty;
    public string video_format = string.Empty;
    /// <summary>
    /// Starts as four null slots; ToString_1_1 writes a null audio list whenever any slot is null
    /// or empty, so this default serializes as null.
    /// </summary>
    public string[] audio = new string[4];

    public string detailImage;

    /// <summary>
    /// Written by the truncated form of ToString_1_0 in place of the remote detailImage URL.
    /// </summary>
    public string local_detailImage;

    public List<BRIDAVIK_ICON_ANDROID> thumbnails = new List<BRIDAVIK_ICON_ANDROID>();
    public BRIDAVIK_STREAMING_ANDROID streaming = new BRIDAVIK_STREAMING_ANDROID();

    public int grid_position;
    public int priority;
    /// <summary>
    /// When true, MergeDownloadData keeps the remote image URLs instead of taking the downloaded
    /// record's images.
    /// </summary>
    public bool isRemoteData;

    public string author = string.Empty;
    public string description = string.Empty;
    public string title = string.Empty;
    public string thumbnail = string.Empty;
    public string local_thumbnail = string.Empty;

    /// <summary>
    /// Starts equal to remote_video in INIT_1_0; it then points either at a downloaded copy or at
    /// the remote stream.
    /// </summary>
    public string local_video = string.Empty;
    public string local_video_format = string.Empty;

    public string content_descriptor = string.Empty;

    public string download_video = string.Empty;
    public string download_video_format = string.Empty;

    public string remote_video = string.Empty;
    public string remote_video_format = string.Empty;

    public bool stream_available;
    public bool download_available;

    /// <summary>
    /// The filter arrays default to empty, meaning no restriction; INIT_1_0 overwrites them from
    /// extData.
    /// </summary>
    public string[] region_whitelist = new string[0];
    public string[] region_blacklist = new string[0];
    public string[] platform_blacklist = new string[0];
    public bool use_countdown;
    public string countdown_text = string.Empty;
    public string available_date = string.Empty;
    public bool use_countdown_end;
    public string countdown_end_text = string.Empty;
    public string countdown_after_text = string.Empty;
    public string available_until_date = string.Empty;
    public bool disable_controls;
    public bool one_time_view;
    public bool one_time_view_viewed;

    public string path = string.Empty;

    /// <summary>
    /// Takes the local video path from the downloaded record, takes its images only for non-remote
    /// entries, and marks the content as downloaded.
    /// </summary>
    public void MergeDownloadData(BRIDAVIK_VIDEODATA data, string downloadPath = "")
    {

        local_video = data.local_video;
        local_video_format = data.local_video_format;

        if (!isRemoteData)
        {
            detailImage = data.detailImage;
            thumbnail = data.thumbnail;    

        }

        contentDownloaded = true;
    }

    /// <summary>
    /// Points playback back at the remote stream; contentDownloaded is left unchanged.
    /// </summary>
    public void RevertToRemoteData()
    {
        local_video = remote_video;
        local_video_format = remote_video_format;
    }

    public bool InitJSON(string JSON, bool remoteData = false)
    {

        // The unqualified template type comes from the BRIDAVIK_JSON_1_1 namespace imported above.
        // A null parse result makes INIT_1_1 throw inside its try block, so it returns false.
        return INIT_1_1(JsonConvert.DeserializeObject<BRIDAVIK_VIDEODATA_TEMPLATE>(JSON), remoteData);
    }

    public bool INIT_1_0(BRIDAVIK_JSON_1_0.BRIDAVIK_VIDEODATA_TEMPLATE videoDataTemplate, bool remoteData)
    {

        // Any exception, such as an empty videoData list or a null filter array, returns false.
        // Fields assigned before the failure stay set on this object.
        try
        {
            JSONVersion = JSONVERSIONS.BRIDAVIK_JSON_1_0;
            id = videoDataTemplate.id;
            title = videoDataTemplate.title;
            author = videoDataTemplate.author;
            description = videoDataTemplate.description;

            // Only the first camera entry is read, and its streaming URL seeds both the remote and
            // the local video path.
            remote_video = videoDataTemplate.videoData[0].streaming_video;
            remote_video_format = videoDataTemplate.videoData[0].streaming_video_format;

            local_video = videoDataTemplate.videoData[0].streaming_video;
            local_video_format = videoDataTemplate.videoData[0].streaming_video_format;

            stream_available = videoDataTemplate.extData.stream_available;
            download_available = videoDataTemplate.extData.download_available;

            region_whitelist = videoDataTemplate.extData.region_whitelist;
            // The whitelist is enforced only when it is non-empty and a region is known. Example:
            // with whitelist ["US","CA"] and Region "DE" the entry is rejected; with an empty
            // Region both region checks are skipped.
            if (region_whitelist.Length > 0 && BridavikCaching2.Region != string.Empty)
            {
                bool matched = false;
                foreach (string region in region_whitelist)
                {
                    if (region == BridavikCaching2.Region)
                    {
                        matched = true;
                        break;
                    }
                }
                if (!matched)
                {
                    return false;
                }
            }

            // A region listed here rejects the entry even when it passed the whitelist.
            region_blacklist = videoDataTemplate.extData.region_blacklist;
            if (region_blacklist.Length > 0 && BridavikCaching2.Region != string.Empty)
            {
                bool matched = false;
                foreach (string region in region_blacklist)
                {
                    if (region == BridavikCaching2.Region)
                    {
                        matched = true;
                        break;
                    }
                }
                if (matched)
                {
                    return false;
                }
            }

            // Any blacklist entry equal to the current platform rejects the entry.
            platform_blacklist = videoDataTemplate.extData.platform_blacklist;
            if (platform_blacklist.Length > 0)
            {
                foreach (string platform in platform_blacklist)
                {
                    if (CameraRenderModePlatforms.currentPlatform == platform)
                    {
                        return false;
                    }
                }
            }

            available_date = videoDataTemplate.extData.available_date;
            use_countdown = videoDataTemplate.extData.use_countdown;
            countdown_text = videoDataTemplate.extData.countdown_text;

            available_until_date = videoDataTemplate.extData.available_until_date;
            use_countdown_end = videoDataTemplate.extData.use_countdown_end;
            countdown_end_text = videoDataTemplate.extData.countdown_end_text;
            countdown_after_text = videoDataTemplate.extData.countdown_after_text;

            disable_controls = videoDataTemplate.extData.disable_controls;

            one_time_view = videoDataTemplate.extData.one_time_view;

            // Only the icons named "detail" and "thumbnail" are used; if a name repeats, the later
            // icon wins.
            for (int i = 0; i < videoDataTemplate.icons.Count; i++)
            {
                if (videoDataTemplate.icons[i].name == "detail")
                {
                    detailImage = videoDataTemplate.icons[i].url;
                }
                else if (videoDataTemplate.icons[i].name == "thumbnail")
                {
                    thumbnail = videoDataTemplate.icons[i].url;
                }
            }

            // The key "<id>_banned" stores a date string. The entry is rejected while the current
            // time is on or before that date. Example: for id 42 the key "42_banned" holding a
            // future time hides the entry until that time passes. A string DateTime.Parse cannot
            // read throws, so the entry is rejected.
            if (PlayerPrefs.HasKey(id + "_banned") && DateTime.Compare(DateTime.Now, DateTime.Parse(PlayerPrefs.GetString(id + "_banned"))) <= 0)
            {
                return false;
            }

            // The text fields, video fields and both images are required to be non-empty.
            if (title == null || title.Length < 1)
            {
                return false;
            }
            if (author == null || author.Length < 1)
            {
                return false;
            }
            if (description == null || description.Length < 1)
            {
                return false;
            }
            if (remote_video == null || remote_video.Length < 1)
            {
                return false;
            }
            if (remote_video_format == null || remote_video_format.Length < 1)
            {
                return false;
            }
            if (thumbnail == null || thumbnail.Length < 1)
            {
                return false;
            }
            if (detailImage == null || detailImage.Length < 1)
            {
                return false;
            }
            // Rejects an entry only when it offers neither streaming nor download and is not
            // remote data.
            if (!stream_available && !download_available && !remoteData)
            {
                return false;
            }
        }
        catch
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Differs from INIT_1_0: there are no region or platform filters, the video fields need only
    /// be non-null, and each icon is also kept in thumbnails.
    /// </summary>
    public bool INIT_1_1(BRIDAVIK_JSON_1_1.BRIDAVIK_VIDEODATA_TEMPLATE videoDataTemplate, bool remoteData)
    {

        try
        {
            Debug.Log("\n++++++++++++++++++ Got inside INITJSON 1.1 +++++++++++++");

            //Setting up global variables


            JSONVersion = JSONVERSIONS.BRIDAVIK_JSON_1_1;
            id = videoDataTemplate.id;
            title = videoDataTemplate.title;
            author = videoDataTemplate.author;
            description = videoDataTemplate.description;

            //Setting a check for videoData[0]
            if(videoDataTemplate.videoData[0] == null)
            {
                // The log is only a warning; the next access to videoData[0] throws, the catch
                // runs, and the entry is rejected.
                Debug.Log("++++++++++++ videoData[0] is null ++++++");
            }

            //Videos
            videoHD = videoDataTemplate.videoData[0].videoHD;
            video_formatHD = videoDataTemplate.videoData[0].video_formatHD;
            video = videoDataTemplate.videoData[0].video;
            video_format = videoDataTemplate.videoData[0].video_format;
            // audio is an array, so this entry and the template share the same array object.
            audio = videoDataTemplate.videoData[0].audio;
            streaming = videoDataTemplate.videoData[0].streaming;
            path = videoDataTemplate.path;

            //Availibility
            if (remoteData)
            {
                stream_available = videoDataTemplate.extData.stream_available;
                download_available = videoDataTemplate.extData.download_available;
            }
            else
            {
                stream_available = true;
            }


            //Setting up thumbnails
            for (int i = 0; i < videoDataTemplate.icons.Count; i++)
            {
                // Every icon is appended to thumbnails, including the named ones, and the list is
                // not cleared, so a second INIT_1_1 call on the same entry doubles it.
                Debug.Log(" ++++++++++++++++ PROCESSING IMAGES DATA IN JSONINTI FOR: " + videoDataTemplate.id + " ++++++++++++++ ");
                if (videoDataTemplate.icons[i].name == "u_thumb_detail")
                {
                    detailImage = videoDataTemplate.icons[i].url;
                }
                else if (videoDataTemplate.icons[i].name == "u_thumb_main")
                {
                    thumbnail = videoDataTemplate.icons[i].url;
                }
                thumbnails.Add(videoDataTemplate.icons[i]);
            }

            //IF Unique textures were not found
            if(string.IsNullOrEmpty(detailImage) || string.IsNullOrEmpty(thumbnail))
            {
                Debug.Log("++++++++++++++++ Falling back to AC textures ++++++++++++++ ");
                //Setting up AC thumbnails
                for (int i = 0; i < videoDataTemplate.icons.Count; i++)
                {
                    if (videoDataTemplate.icons[i].name == "ac_thumb_detail" && string.IsNullOrEmpty(detailImage))
                    {
                        detailImage = videoDataTemplate.icons[i].url;
                    }
                    else if (videoDataTemplate.icons[i].name == "ac_thumb_main" && string.IsNullOrEmpty(thumbnail))
                    {
                        thumbnail = videoDataTemplate.icons[i].url;
                    }
                }
            }

            
            if (PlayerPrefs.HasKey(id + "_banned") && DateTime.Compare(DateTime.Now, DateTime.Parse(PlayerPrefs.GetString(id + "_banned"))) <= 0)
            {
                Debug.Log(string.Format("+++++++++ ID : {0} is banned ++++++++", id));
                return false;
            }
            if (title == null || title.Length < 1)
            {
                Debug.Log("+++++++++++++++++++++ missing title");
                return false;
            }
            if (author == null || author.Length < 1)
            {
                Debug.Log(" ++++++++++++++++++++ missing author");
                return false;
            }
            if (description == null || description.Length < 1)
            {
                Debug.Log("++++++++++++++++++++ missing description");
                return false;
            }
            // These four checks reject only null; an empty string passes, unlike the title check.
            if (videoHD == null)
            {
                Debug.Log("++++++++++++++++++++ missing videoHD");
                return false;
            }
            if (video_formatHD == null)
            {
                Debug.Log("++++++++++++++++++++  missing formatHD");
                return false;
            }
            if (video == null )
            {
                Debug.Log("++++++++++++++++++++ missing video");
                return false;
            }
            if (video_format == null)
            {
                Debug.Log("++++++++++++++++++++ missing format");
                return false;
            }
            if (thumbnail == null || thumbnail.Length < 1)
            {
                Debug.Log("++++++++++++++++++++ missing thumbnail");
                return false;
            }
            if (detailImage == null || detailImage.Length < 1)
            {
                Debug.Log("++++++++++++++++++++ missing detail");
                return false;
            }
            if (!stream_available && !download_available && !remoteData)
            {
                Debug.Log("++++++++++++++++++++ nothing available");
                return false;
            }
        }
        catch(Exception e)
        {
            // The logged id is whatever was last assigned to this entry when the exception was
            // thrown.
            Debug.LogError(string.Format("++++++ ERROR FOR ID {0}: {1} ", id, e.Message));
            return false;
        }

        Debug.Log("+++++++++++++++ RETURNIG TRUE FROM INITJSON +++++++++++++");
        return true;
    }

    public string ToJSONString(bool truncated = true)
    {
        // The truncated flag only changes the 1.0 output. Any other JSONVersion value serializes
        // this whole object.
        if(JSONVersion == JSONVERSIONS.BRIDAVIK_JSON_1_0)
        {
            return ToString_1_0(truncated);
        }
        else if (JSONVersion == JSONVERSIONS.BRIDAVIK_JSON_1_1)
        {
            return ToString_1_1(truncated);
        }

        return JsonConvert.SerializeObject(this);
    }

    private string ToString_1_0(bool truncated = true)
    {
        // Writes into videoData[0], extData, icons[0] and icons[1] directly, so it needs a
        // template whose constructor already creates them.
        BRIDAVIK_JSON_1_0.BRIDAVIK_VIDEODATA_TEMPLATE template = new BRIDAVIK_JSON_1_0.BRIDAVIK_VIDEODATA_TEMPLATE();

        template.id = this.id;
        template.title = this.title;
        template.author = this.author;
        template.description = this.description;
        // Exports local_video, so after MergeDownloadData the output names the downloaded copy
        // rather than the remote stream.
        template.videoData[0].streaming_video = this.local_video;
        template.videoData[0].streaming_video_format = this.local_video_format;
        template.extData.stream_available = this.stream_available;
        template.extData.download_available = this.download_available;
        template.icons[0].name = "detail";
        // Truncated output uses the local image paths; the full output uses the remote URLs.
        if (truncated)
        {
            template.icons[0].url = this.local_detailImage;
        }
        else
        {
            template.icons[0].url = this.detailImage;
        }
        template.icons[1].name = "thumbnail";
        if (truncated)
        {
            template.icons[1].url = this.local_thumbnail;
        }
        else
        {
            template.icons[1].url = this.thumbnail;
        }
        return JsonConvert.SerializeObject(template);
    }

    private string ToString_1_1(bool truncated = true)
    {
        BRIDAVIK_JSON_1_1.BRIDAVIK_VIDEODATA_TEMPLATE template = new BRIDAVIK_JSON_1_1.BRIDAVIK_VIDEODATA_TEMPLATE();

        template.id = this.id;
        template.title = this.title;
        template.author = this.author;
        template.description = this.description;

        // Exactly one camera entry is written, mirroring INIT_1_1, which reads only the first.
        template.videoData.Add(new BRIDAVIK_JSON_1_1.BRIDAVIK_CAMERAS_ANDROID());
        template.videoData[0].video = this.video;
        template.videoData[0].video_format = this.video_format;
        template.videoData[0].videoHD = this.videoHD;
        template.videoData[0].video_formatHD = this.video_formatHD;
        template.videoData[0].audio = this.audio;

        //Drops the audio list when any of its entries is empty.
        foreach (string s in this.audio)
        {
            if (s == null || s.Length <= 0)
            {
                template.videoData[0].audio = null;
            }
        }
        template.videoData[0].streaming = this.streaming;

        // Each thumbnail is copied into a new icon carrying only its name and url. The copies are
        // inserted at the front in order, ahead of any icons the new template already holds.
        for (int i = 0; i < thumbnails.Count; i++)
        {
            template.icons.Insert(i, new BRIDAVIK_ICON_ANDROID());
            template.icons[i].name = thumbnails[i].name;
            template.icons[i].url = thumbnails[i].url;
        }

        return JsonConvert.SerializeObject(template);
    }
}
