// Stand-in for the SDK's Java store-user keeper com.nortavio.vr.isdk.ISDKPropertyAdapter: the one saved user in isdk_user.json under persistentDataPath.
using System;
using System.IO;
using Newtonsoft.Json;

namespace IVR
{
    [UnityEngine.JavaClass("com.nortavio.vr.isdk.ISDKPropertyAdapter")]
    public class ISDKPropertyAdapter
    {
        /// <summary>The saved row: user is id, username, password, cookie; info is mobile, email, name,
        /// user id, photo, big photo, address, pay info.</summary>
        class SavedUser
        {
            public string[] user = new string[4];
            public string[] info = new string[8];
        }

        const string RowID = "1";
        SavedUser saved;

        public ISDKPropertyAdapter(object activity) { }

        static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "isdk_user.json"); } }

        /// <summary>Loads the saved user; true when there is one.</summary>
        public bool InitISDK()
        {
            saved = File.Exists(FilePath) ? JsonConvert.DeserializeObject<SavedUser>(File.ReadAllText(FilePath)) : null;
            return saved != null;
        }

        public string GetUser(int index) { return saved == null ? null : saved.user[index]; }

        public string GetInfo(int index) { return saved == null ? null : saved.info[index]; }

        /// <summary>Saves a new user; gives its row id.</summary>
        public int SetUser(string username, string password, string cookie)
        {
            saved = new SavedUser { user = new[] { RowID, username, password, cookie } };
            Save();
            return int.Parse(RowID);
        }

        /// <summary>Saves the info of the user in that row; gives the row id, or 0 for no such row.</summary>
        public int SetInfo(string rowID, string mobile, string email, string name, string userID, string photo, string bigPhoto, string address, string payInfo)
        {
            if (saved == null || saved.user[0] != rowID) return 0;
            saved.info = new[] { mobile, email, name, userID, photo, bigPhoto, address, payInfo };
            Save();
            return int.Parse(rowID);
        }

        public bool UpdateCookie(string cookie)
        {
            if (saved == null) return false;
            saved.user[3] = cookie;
            Save();
            return true;
        }

        public bool UpdateInfo(string mobile, string email, string name, string userID, string photo, string bigPhoto, string address, string payInfo)
        {
            if (saved == null) return false;
            saved.info = new[] { mobile, email, name, userID, photo, bigPhoto, address, payInfo };
            Save();
            return true;
        }

        /// <summary>Forgets the saved user; false when there was none.</summary>
        public bool DeleteUser()
        {
            bool had = File.Exists(FilePath);
            File.Delete(FilePath);
            saved = null;
            return had;
        }

        /// <summary>This machine's name stands for the device id.</summary>
        public string getDeviceID() { return Environment.MachineName; }

        void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(saved)); }
    }
}
