/*
 * Keeps a small record of device and login data in a JSON file named AppInfo under
 * persistentDataPath and exposes its fields as properties. GetAppLocalInfo must run before any
 * property or setter is used, because appLocalInfo stays null until then; AppManager.Awake calls
 * it. Every setter rewrites the whole file through SaveAppInfo, and passwords pass through
 * HashPassword before they are stored.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using LitJson;

public class AppLocalInfoManager : ResourcesRecovery
{
    /// <summary>
    /// LitJson writes and reads these public fields by name, so renaming one stops older files from
    /// filling it.
    /// </summary>
    public class AppLocalInfo
    {
        public string version;
        public string mac;
        public string userId;
        public string mobile;
        public string password;
        public string loginType;
        public string channel;
        /// <summary>
        /// Worked out again on each GetAppLocalInfo call, so the value read from the file is always
        /// replaced.
        /// </summary>
        public bool isFirstOrUpdate;
       
    }

  private AppLocalInfo appLocalInfo;

    public AppLocalInfoManager()
    {
      
    }

    public static AppLocalInfoManager Instance
    {
        get { return AppManager.GetInstance<AppLocalInfoManager>(); }
    }
    public string Mac
    {
        get
        {
            return appLocalInfo.mac;
        }
    }

    public string UserId
    {
        get
        {
            return appLocalInfo.userId;
        }
    }

    public string Mobile
    {
        get
        {
            return appLocalInfo.mobile;
        }
    }

    public string PassWord
    {
        get
        {
            return appLocalInfo.password;
        }
    }

    public string Channel
    {
        get { return appLocalInfo.channel; }
        // The setter changes memory only; the new channel reaches the file at the next
        // SaveAppInfo.
        set { this.appLocalInfo.channel = value; }
    }

    public bool IsFirstOrUpdate
    {
        get
        {
            return appLocalInfo.isFirstOrUpdate;
        }
    }

    public string LoginType
    {
        get
        {
            return appLocalInfo.loginType;
        }
    }

    public void GetAppLocalInfo()
    {
        string path = Application.persistentDataPath + "/AppInfo";

        ///有无缓存文件
        if (File.Exists(path))
        {
            using (StreamReader streamReader = File.OpenText(path))
            {
                // Every stored field, mac included, comes back from the file, so the device id is
                // read from SystemInfo only on the first run.
                appLocalInfo = JsonMapper.ToObject<AppLocalInfo>(streamReader.ReadToEnd());
            }
        }
        else ///不存在缓存文件
        {
            appLocalInfo = new AppLocalInfo();
            try
            {
                // If this throws, the error is only logged and mac stays unset.
                appLocalInfo.mac = SystemInfo.deviceUniqueIdentifier;
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }

            TextAsset binAssetNew = Resources.Load("Config/Channel", typeof(TextAsset)) as TextAsset;
            // The channel comes from the bundled text asset Config/Channel, and only when no file
            // exists yet.
            appLocalInfo.channel = binAssetNew.text; 
        }
      
        // A new record has no version, so the first run and the first run after an update both
        // mark isFirstOrUpdate and save the file. A later run of the same version only clears the
        // flag and does not write.
        if(appLocalInfo.version!=Application.version)
        {
            appLocalInfo.version = Application.version;
            appLocalInfo.isFirstOrUpdate = true;
            SaveAppInfo();
        }
        else
        {
            appLocalInfo.isFirstOrUpdate = false;
        }
    }

    public void SetAppLocalLoginInfo(string _userId, string _loginType)
    {
        appLocalInfo.userId = _userId;
        appLocalInfo.loginType = _loginType;
        this.SaveAppInfo();
    }

    public void SetAppLocalLoginInfo(string _mobile, string _password,string _loginType)
    {
        appLocalInfo.mobile = _mobile;
        // Only the hash is kept. PassWord returns the hash, not the text that was entered.
        appLocalInfo.password = HashPassword(_password);
        appLocalInfo.loginType = _loginType;
        this.SaveAppInfo();
    }

    public void SetPassword(string password)
    {
        appLocalInfo.password = HashPassword(password);
        this.SaveAppInfo();
    }

    /// <summary>
    /// AppInfo keeps no password in plain text, only this salted hash of it (PassWord returns the hash)
    /// </summary>
    public string HashPassword(string password)
    {
        // The salt is built from the stored mac, which stays stable across runs through the file.
        // A different mac gives a different hash for the same password.
        byte[] salt = Encoding.UTF8.GetBytes(appLocalInfo.mac + "/AppInfo");
        // PBKDF2 with SHA-256, 10000 iterations and 32 output bytes, returned as 44 Base64
        // characters.
        return System.Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, salt, 10000, HashAlgorithmName.SHA256, 32));
    }

    public void ClearLocalAccountInfo()
    {
        // Clears only the login fields. Mac, channel and version stay, so the next launch does not
        // count as a first run.
        appLocalInfo.mobile = string.Empty;
        appLocalInfo.password = string.Empty;
        appLocalInfo.userId = string.Empty;
        appLocalInfo.loginType = string.Empty;
        this.SaveAppInfo();
    }


    private void SaveAppInfo()
    {
        string path = Application.persistentDataPath + "/AppInfo";

        string jsonString = JsonMapper.ToJson(this.appLocalInfo);
     
      FileInfo fileInfo=new FileInfo(path);
        // The old file is deleted and a new one written with the full JSON followed by a newline.
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }

       StreamWriter streamWriter =  fileInfo.CreateText();
        streamWriter.WriteLine(jsonString);
        streamWriter.Dispose();
        streamWriter.Close();
        streamWriter = null;
    }

    public void DestroyResource()
    {
      
    }
}
