using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using YZL.Compress.Info;

public partial class ResourceManager : MonoBehaviour
{
    public static readonly string CHECK_UPDATE_URL = "http://updates.example:10000/api/game/upgrade/check.do";               //Check update interface.
    public static readonly string UPDATE_DOWNLOAD_URL = "http://updates.example:10000/api/base/download.do";          //Update resource download interface.
    public static readonly string GET_NOTICE_URL = "http://updates.example:10000/api/game/notice/get.do";                 //Get notice message.

    public bool Check_Update;                               //Is check update.(Only use in devlop on Unity Editor)
    class AssetbundleInfo
    {
        public AssetBundle mAssetBundle;
        public string mName;
        public int mRef;
        public bool mIsBase;
    }
    
    public enum CheckResourceStateEnum                      //Resource Checkout state enum.
    {
        None = 0,

        Initial,                                            //Initial.

        WaitForCheckResp,                                   //Check update version,Version in Package file can't read, need check update from Http.

        DownloadApkFile,                                    //Download apk package.
        WaitForDownloadApkFile,                             //Wait for downloading apk package.

        DownloadPackageFile,                                //Download compress package of App.
        WaitForDownloadPackageFile,                         //Wait for downloading compress package of App.

        DeCompressPackageFile,                              //DeCompress the package of App.
        WaitForDeCompressPackageFile,                       //Wait for DeCompress the package of App.

        UnPackageFile,                                      //Unpack the package of App.
        WaitForUnPackageFile,                               //Wait for Unpacking the package of App.

        DownloadVersionFile,                                //Get version and resources log from remote path.
        WaitForDownloadVersionFile,                         //Wait downloading Version and resources log.
        
        CheckUpdateFiles,                                   //Check local assetbundle file is invalid & download missed assetbundle files.
        ReleaseResources,                                   //If there is an local resource missed, release.
        WaitForDownloadUpdateFiles,                         //Wait downloading all files.

        ParseVersionXml,                                    //Lazy phase, read update resources.(We play for non-decompress apk package with google play in next version)
        CheckLocalAssetBundle,
        WaitForDownloadAssetBundleFiles,
        InitialBaseAssetBundleFiles,                        //Read resources from apk package(because can't put directory for accessing files)

        UpdateFinished,                                     //Update finished.
        NoUpdatefileAndLoadLocal,							//No update file, Update finished too.
        UpdateConnectFailed,                         //Check update failed.
    }
    public CheckResourceStateEnum CheckResourceState
    {
        get { return mCheckResourceState; }
    }
    public void CheckUpdate()
    {
        if (Check_Update)
        {
            this.SetSlider(1f, "准备检查更新");
            mDownloadUI.SetActive(true);

            mCheckResourceState = CheckResourceStateEnum.Initial;
        }
        else
        {
            if (ResourceUpdateFinished != null)
            {
                ResourceUpdateFinished();
            }
        }
    }
    public delegate void OnResourceUpdateFinishedHandler();
    public event OnResourceUpdateFinishedHandler ResourceUpdateFinished;

    public static ResourceManager GetSingleton()
    {
        return msThis;
    }
    public ResourceManager()
    {
        msThis = this;
    }
    public string URL
    {
        set { mURL = value; }
        get { return mURL; }
    }
    public string Version
    {
        get { return mVersionString; }
    }

    void OnRequestCheckUpdateSuccess(string _message)
    {
        NetworkHandler.self.ResultDelegate -= OnRequestCheckUpdateSuccess;
        NetworkHandler.self.ErrorDelegate -= OnRequestCheckUpdateFailed;

        SimpleJSON.JSONNode jsonNode = SimpleJSON.JSONNode.Parse(_message);
        if (jsonNode["statusCode"].AsInt != 200)
        {
            Debug.LogWarning("Request check update failed code:" + jsonNode["statusCode"].ToString() + ", msg:" + jsonNode["msg"].ToString());
            mCheckResourceState = CheckResourceStateEnum.ParseVersionXml;       //Lazy parse version information.
        }
        else
        {
            if (jsonNode["isUpgrade"].AsInt != 1)
            {
                Debug.LogWarning("Request check update don't need update isUpgrade:" + jsonNode["isUpgrade"].ToString());
                mCheckResourceState = ResourceManager.CheckResourceStateEnum.ParseVersionXml;
            }
            else
            {
                Debug.Log("Request check update version:" + jsonNode["version"].ToString());
                Debug.Log("Request check update upgradeType:" + jsonNode["upgradeType"].ToString());
                if (jsonNode["upgradeType"].AsInt == 1)
                {
                    Debug.Log("Request check update need download apk.");

                    mDownloadFileId = jsonNode["fileId"].AsInt;
                    Debug.Log("Request check update apk fileId:" + jsonNode["fileId"].ToString());

                    mCheckResourceState = ResourceManager.CheckResourceStateEnum.DownloadApkFile;
                }
                else if (jsonNode["upgradeType"].AsInt == 2)
                {
                    Debug.Log("Request check update need download package file.");

                    mDownloadFileId = jsonNode["fileId"].AsInt;
                    Debug.Log("Request check update package fileId:" + jsonNode["fileId"].ToString());

                    mCheckResourceState = ResourceManager.CheckResourceStateEnum.DownloadPackageFile;
                }
                else
                {
                    Debug.LogWarning("Request check update invalid upgradeType:" + jsonNode["upgradeType"].ToString());

                    mCheckResourceState = ResourceManager.CheckResourceStateEnum.ParseVersionXml;       //Lazy parse version information.
                }
            }
        }
    }
    void OnRequestCheckUpdateFailed(string _message)
    {
        NetworkHandler.self.ResultDelegate -= OnRequestCheckUpdateSuccess;
        NetworkHandler.self.ErrorDelegate -= OnRequestCheckUpdateFailed;

        Debug.LogWarning("Read request check updte failed.");
        mCheckResourceState = ResourceManager.CheckResourceStateEnum.UpdateConnectFailed;
    }

    void Update()
    {
        switch (mCheckResourceState)
        {
            case CheckResourceStateEnum.Initial:
                {
                    mXMLAssetbundleMD5.Clear();
                    mParseXmlBreak = false;
                    //1 Request check update message.
                    Dictionary<string, string> _body = new Dictionary<string, string>();
                    _body.Add("gameCode", moneymanager.gameCode);
                    _body.Add("channelCode", moneymanager.channelCode);
                    _body.Add("sysType", "1");

                    string _currentVersion = GetLocalVersion();
                    Debug.Log("current version:" + _currentVersion);

                    _body.Add("currentVersion", _currentVersion);

                    NetworkHandler.self.ResultDelegate += OnRequestCheckUpdateSuccess;
                    NetworkHandler.self.ErrorDelegate += OnRequestCheckUpdateFailed;
                    NetworkHandler.self.ServerRequestDic(CHECK_UPDATE_URL, _body);

                    mCheckResourceState = CheckResourceStateEnum.WaitForCheckResp;
                }
                break;
            case CheckResourceStateEnum.DownloadApkFile:
                {
                    mCheckResourceState = CheckResourceStateEnum.UpdateFinished;
                    if (ResourceUpdateFinished != null)
                    {
                        ResourceUpdateFinished();
                    }
                }
                break;
            case CheckResourceStateEnum.WaitForDownloadApkFile:

                break;
            case CheckResourceStateEnum.DownloadPackageFile:
                {
                    SetSlider(0f, "准备下载资源包...");

                    //1 Download package file to local.
                    //2 Check duty-free and decompression the file.
                    //3 At last , give the upgrade path to the world as client read.

                    mDownloadPackageFileName = Application.persistentDataPath + "/CompressUpgradePackage.lzma";
                    if (mDownloadFileId > 0)
                    {
                        string _post_url = UPDATE_DOWNLOAD_URL + "?attId=" + mDownloadFileId.ToString();
                        mDownloadPackageID = DownloadManager.GetSingleton().Download(_post_url, mDownloadPackageFileName);
                        mPackageDownloader = DownloadManager.GetSingleton().GetDownloaderById(mDownloadPackageID);

                        mCheckResourceState = CheckResourceStateEnum.WaitForDownloadPackageFile;
                    }
                    else
                    {
                        Debug.LogWarning("Download fileId:" + mDownloadFileId + " error.");
                        mCheckResourceState = CheckResourceStateEnum.UpdateFinished;
                        if (ResourceUpdateFinished != null)
                        {
                            ResourceUpdateFinished();
                        }
                    }
                }
                break;
            case CheckResourceStateEnum.WaitForDownloadPackageFile:
                {
                    if (mPackageDownloader != null)
                    {
                        string _print = "资源包下载中(" + mPackageDownloader.CurrentSize + "/" + mPackageDownloader.TotalSize + ")";
                        float _progress = mPackageDownloader.CurrentProgress / 100.0f;
                        SetSlider(_progress, _print);
                    }
                    if (DownloadManager.GetSingleton().GetDownloaderState(mDownloadPackageID))
                    {
                        mCheckResourceState = CheckResourceStateEnum.DeCompressPackageFile;
                        // A download that gave up short of the whole package goes on with the local resources.
                        if (mPackageDownloader != null && (mPackageDownloader.TotalSize == 0 || mPackageDownloader.CurrentSize < mPackageDownloader.TotalSize))
                        {
                            mCheckResourceState = CheckResourceStateEnum.UpdateFinished;
                            if (ResourceUpdateFinished != null)
                            {
                                ResourceUpdateFinished();
                            }
                        }
                        mPackageDownloader = null;
                    }
                }
                break;

            case CheckResourceStateEnum.DeCompressPackageFile:
                {
                    mDeCompressPackageFileName = Application.persistentDataPath + "/upgradePackage.upk";
                    LzmaUnPack(mDownloadPackageFileName, mDeCompressPackageFileName, SetDeCompressProgressCallBack);
                    mCheckResourceState = ResourceManager.CheckResourceStateEnum.WaitForDeCompressPackageFile;
                }
                break;
            case CheckResourceStateEnum.WaitForDeCompressPackageFile:
                {
                    if (mDeCompressProgress >= 1f)
                    {
                        SetSlider(1f, "资源包解压完成");
                        mCheckResourceState = ResourceManager.CheckResourceStateEnum.UnPackageFile;
                    }
                    else
                    {
                        SetSlider(mDeCompressProgress, "资源包解压中");
                    }
                }
                break;
            case CheckResourceStateEnum.UnPackageFile:
                {
                    mUnPackageFilePath = Application.persistentDataPath + "/melveria/";
                    if (!File.Exists(mUnPackageFilePath))
                    {
                        Directory.CreateDirectory(mUnPackageFilePath);
                    }

                    UpkUnPack(mDeCompressPackageFileName, mUnPackageFilePath, SetUnPackageProgressCallBack);

                    mCheckResourceState = ResourceManager.CheckResourceStateEnum.WaitForUnPackageFile;
                }
                break;
            case CheckResourceStateEnum.WaitForUnPackageFile:
                {
                    if (mUnPackageProgress >= 1f)
                    {
                        this.SetSlider(1f, "资源加载完成");
                        mCheckResourceState = ResourceManager.CheckResourceStateEnum.ParseVersionXml;
                    }
                    else
                    {
                        SetSlider(mUnPackageProgress, "资源加载中");
                    }
                }
                break;

            case CheckResourceStateEnum.ParseVersionXml:
                {
                    mUpdateFilesFilename = Application.persistentDataPath + "/melveria/updatefiles.xml";

                    if (!(File.Exists(mUpdateFilesFilename)))
                    {
                        Debug.LogWarning("can't find update file path:" + mUpdateFilesFilename);

                        mCheckResourceState = CheckResourceStateEnum.NoUpdatefileAndLoadLocal;
                        break;
                    }
                    if (!(mParsingVersion))     //Not parsing xml and pass~
                    {
                        Debug.Log("ParseVersionXml start.");
                        ParseVersionXml(mUpdateFilesFilename);
                        Debug.Log("ParseVersionXml end.");
                    }

                    mXMLAssetbundleMD5Enumerator = mXMLAssetbundleMD5.GetEnumerator();

                    mCheckResourceState = CheckResourceStateEnum.CheckLocalAssetBundle;
                    mParsingVersion = false;
                }
                break;
            case CheckResourceStateEnum.CheckLocalAssetBundle:
                {
                    if (mXMLAssetbundleMD5Enumerator.MoveNext())
                    {
                        //1 Check.
                        string _file = string.Format("{0}/melveria/{1}", Application.persistentDataPath, mXMLAssetbundleMD5Enumerator.Current.Key);
                        string _md5 = mXMLAssetbundleMD5Enumerator.Current.Value;
                        bool _exist = File.Exists(_file);
                        if (!_exist || GetMD5HashFromFile(_file) != _md5)
                        {
                            Debug.LogWarning("Can't find file:" + _file);
                            if (!mParsingVersion)
                            {
                                mCheckResourceState = ResourceManager.CheckResourceStateEnum.WaitForDownloadAssetBundleFiles; 
                                string _version_file = string.Format("{0}/melveria/version.xml", Application.persistentDataPath);
                                if (File.Exists(_version_file))
                                    File.Delete(_version_file);
                                break;
                            }
                        }
                        float _progress = (float)(++mXMLAssetBundleMD5Iter) / (float)mXMLAssetbundleMD5.Count;
                        SetSlider(_progress, "资源校验中");
                    }
                    else
                    {
                        mCheckResourceState = ResourceManager.CheckResourceStateEnum.WaitForDownloadAssetBundleFiles;
                    }
                }
                break;
            case CheckResourceStateEnum.WaitForDownloadAssetBundleFiles:
                {
                    mCheckResourceState = CheckResourceStateEnum.InitialBaseAssetBundleFiles;
                    this.SetSlider(1f, "加载本地资源");
                }
                break;
            case CheckResourceStateEnum.InitialBaseAssetBundleFiles:
                {
                    if (mInitialBaseAssetBundleIter >= mBaseAssetbundleList.Count)
                    {
                        mCheckResourceState = CheckResourceStateEnum.UpdateFinished;
                        if (ResourceUpdateFinished != null)
                        {
                            ResourceUpdateFinished();
                        }
                        break;
                    }
                    AssetbundleInfo _base_ab = mBaseAssetbundleList[mInitialBaseAssetBundleIter];
                    string _file = string.Format("{0}/melveria/{1}", Application.persistentDataPath, _base_ab.mName);
                    _base_ab.mAssetBundle = AssetBundle.CreateFromFile(_file);
                    
                    float _progress = (float)(++mInitialBaseAssetBundleIter) / (float)mBaseAssetbundleList.Count;
                    this.SetSlider(_progress, "初始化资源");
                    Debug.Log("Load ab name:" + _base_ab.mName);
                }
                break;
            case CheckResourceStateEnum.UpdateFinished:
                {

                }
                break;
            case CheckResourceStateEnum.NoUpdatefileAndLoadLocal:
                {
                    Debug.LogWarning("Update connect failed, use local resources.");
                    mCheckResourceState = CheckResourceStateEnum.UpdateFinished;
                    if (ResourceUpdateFinished != null)
                    {
                        ResourceUpdateFinished();
                    }
                }
                break;
            case CheckResourceStateEnum.UpdateConnectFailed:
                {
                    Debug.LogWarning("Update connect failed");
                    mCheckResourceState = CheckResourceStateEnum.UpdateFinished;
                    if (ResourceUpdateFinished != null)
                    {
                        ResourceUpdateFinished();
                    }
                }
                break;
        }
    }
    void ClearFileDownload()
    {
        //For failed to clear download file.
        if (File.Exists(mDownloadPackageFileName))
        {
            File.Delete(mDownloadPackageFileName);
            Debug.LogWarning("Delete " + mDownloadPackageFileName);

            if (File.Exists(mDeCompressPackageFileName))
            {
                File.Delete(mDeCompressPackageFileName);
                Debug.LogWarning("Delete " + mDeCompressPackageFileName);

                if (Directory.Exists(mUnPackageFilePath))
                {
                    Directory.Delete(mUnPackageFilePath, true);
                    Debug.LogWarning("Delete " + mUnPackageFilePath);
                }
            }
        }
    }
    void ParseVersionXml(string filename)
    {
        mParsingVersion = true;
       
        FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read);

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(stream);

        XmlNode currentNode = xmlDocument.DocumentElement.FirstChild;
        if (currentNode != null && currentNode.Name == "PackageFiles")
        {
            XmlNode iter = currentNode.FirstChild;
            while (iter != null && mParseXmlBreak == false)
            {
                ParsePackageFilesXml(iter);
                iter = iter.NextSibling;
            }
        }
        else
        {
            Debug.LogError("Failed to read PackageFiles");
        }
        xmlDocument = null;
        stream.Close();
        stream = null;
    }
    void ParsePackageFilesXml(XmlNode node)
    {
        XmlElement fileElement = (XmlElement)node.FirstChild;
        while (fileElement != null && mParseXmlBreak == false)
        {
            string xmlFileName = fileElement.GetAttribute("Filename");
            string xmlMD5 = fileElement.GetAttribute("MD5");

            if (mXMLAssetbundleMD5.ContainsKey(xmlFileName))
            {
                Debug.LogError("AB file has exist: " + xmlFileName);
            }
            else
            {
                mXMLAssetbundleMD5.Add(xmlFileName, xmlMD5);
            }

            AssetbundleInfo _ab_info = new AssetbundleInfo();
            _ab_info.mName = xmlFileName;
            if (fileElement.Name == "BasePackageFile")
            {
                _ab_info.mIsBase = true;
                mBaseAssetbundleList.Add(_ab_info);
            }
            else
            {
                _ab_info.mIsBase = false;
            }

            XmlElement fileNode = (XmlElement)fileElement.FirstChild;
            while (fileNode != null)
            {
                string _res_name = fileNode.InnerText;
                mResourceToAssetbundle.Add(_res_name.ToLower(), _ab_info);
                fileNode = (XmlElement)fileNode.NextSibling;
            }
            fileElement = (XmlElement)fileElement.NextSibling;
        }
    }

    #region  GetMD5Hash
    public static string GetMD5HashFromFile(string filename)
    {
        try
        {
            FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read);
            System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
                sb.Append(retVal[i].ToString("x2"));
            return sb.ToString();
        }
        catch (Exception e)
        {
            throw new Exception("Failed to MD5." + e.Message);
        }
    }
    #endregion

    public GameObject CreateResource(string prefabName)
    {
        return CreateResource(prefabName, Vector3.zero, Quaternion.identity);
    }
    public static UnityEngine.Object CreateResourceWithAnyWhere(string filename)
    {
        UnityEngine.Object resObj = null;

#if UNITY_EDITOR

        // For load resource at non ab files.
        // It can't work at device.
        string[] resPath = { "Actors/", "Effects/", "DynamicUi/", "StaticUi/", "Shaders/", "Terrains/", "Megs/", "SoundEffect/" };

        foreach (string path in resPath)
        {
            string resPathFile = "Assets/Resources/Prefabs/" + path + filename + ".prefab";
            resObj = UnityEditor.AssetDatabase.LoadAssetAtPath(resPathFile, typeof(UnityEngine.Object));
            if (resObj != null)
            {
                return resObj;
            }
        }

        // For load dbc file.
        {
            string resPathFile = "Assets/Resources/Dbcs/" + filename + ".bytes";
            resObj = UnityEditor.AssetDatabase.LoadAssetAtPath(resPathFile, typeof(UnityEngine.Object));
            if (resObj != null)
            {
                return resObj;
            }
        }

        // For load object file.
        {
            string resPathFile = "Assets/Resources/Objects/" + filename + ".fbx";
            resObj = UnityEditor.AssetDatabase.LoadAssetAtPath(resPathFile, typeof(UnityEngine.Object));
            if (resObj != null)
            {
                return resObj;
            }
        }

        // For load map shader file.
        {
            string resPathFile = "Assets/Resources/Env/" + filename + ".mbmap";
            resObj = UnityEditor.AssetDatabase.LoadAssetAtPath(resPathFile, typeof(UnityEngine.Object));
            if (resObj != null)
            {
                return resObj;
            }
        }

        UnityEngine.Debug.LogWarning("can not find resource " + filename);

#else
        UnityEngine.Debug.LogError("The function can't run at non-Editor.");
#endif
        return resObj;
    }

    /// <summary>
    /// Finds the resource in the asset bundle that holds it, else in Resources; instantiate makes a copy (prefabs).
    /// </summary>
    public T CreateResource<T>(string resName, bool instantiate = false) where T : UnityEngine.Object
    {
        UnityEngine.Object res = null;
        AssetbundleInfo abInfo = this.FindAssetBundleInfo(resName);
        if (abInfo != null && abInfo.mAssetBundle != null)
        {
            res = abInfo.mAssetBundle.Load(resName, typeof(T));
            if (res != null) abInfo.mRef++;
        }
        if (res == null)
        {
            res = Resources.Load(resName, typeof(T));
        }
        if (res != null && instantiate)
        {
            res = UnityEngine.Object.Instantiate(res);
        }
        return res as T;
    }

    public GameObject CreateResource(string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject obj = this.CreateResource<GameObject>(prefabName, true);
        if (obj != null)
        {
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.transform.localScale = Vector3.one;
        }

        return obj;
    }

    private AssetbundleInfo FindAssetBundleInfo(string resName)
    {
        AssetbundleInfo abInfo;
        if (!mResourceToAssetbundle.TryGetValue(resName.ToLower(), out abInfo))
        {
            return null;
        }
        if (abInfo.mAssetBundle == null)
        {
            string _file = string.Format("{0}/melveria/{1}", Application.persistentDataPath, abInfo.mName);
            abInfo.mAssetBundle = AssetBundle.CreateFromFile(_file);
        }
        return abInfo;
    }

    public void ReleaseResource(string resName)
    {
        AssetbundleInfo abInfo = this.FindAssetBundleInfo(resName);
        if (abInfo != null)
        {
            abInfo.mRef--;
            if(abInfo.mRef == 0 && !abInfo.mIsBase) //if res ref == 0, release.
            {
                abInfo.mAssetBundle.Unload(true);
                abInfo.mAssetBundle = null;
            }
        }
        else
        {
            Debug.LogWarning("Release resource failed:" + resName + ", not found res.");
        }
    }

    public AsyncOperation LoadSceneAsync(bool additive, string sceneName)
    {
        AsyncOperation _ret_ops = null;
        AssetbundleInfo _ab_info = this.FindAssetBundleInfo(sceneName);
        if (additive)
        {
            _ret_ops = Application.LoadLevelAdditiveAsync(sceneName);
        }
        else
        {
            _ret_ops = Application.LoadLevelAsync(sceneName);
        }
        return _ret_ops;
    }
    public void LoadSceneFromAb(string sceneName)
    {
        if (Check_Update)
        {
            string _url = string.Format("{0}/melveria/Scenes/{1}.unity3d", Application.persistentDataPath, sceneName);
            if (!System.IO.File.Exists(_url))
            {
                Debug.LogWarning("Unity Can't find scene:" + _url);
                Application.LoadLevel(sceneName);
            }
            else
            {
                LoadSceneAsync(false, sceneName);
            }
        }
        else
        {
            Application.LoadLevel(sceneName);
        }
    }

    IEnumerator StartLoadScene(string url, string sceneName)
    {
        string urls = "file://" + url;
        WWW www = new WWW(urls);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Start load scene failed, url:" + urls + ", error:" + www.error);
        }
        else
        {
            AssetBundle _ab = www.assetBundle;
            Application.LoadLevel(sceneName);
            _ab.Unload(false);
        }
        www.Dispose();
    }

    public static int CompareVersion(string v1, string v2)
    {
        string[] _v1 = v1.Split('.');
        string[] _v2 = v2.Split('.');
        if (_v1.Length == 3 && _v2.Length == 3)
        {
            if (int.Parse(_v1[0]) > int.Parse(_v2[0]))
            {
                return 1;
            }
            if (int.Parse(_v1[0]) < int.Parse(_v2[0]))
            {
                return -1;
            }

            if (int.Parse(_v1[1]) > int.Parse(_v2[1]))
            {
                return 1;
            }
            if (int.Parse(_v1[1]) < int.Parse(_v2[1]))
            {
                return -1;
            }

            if (int.Parse(_v1[2]) > int.Parse(_v2[2]))
            {
                return 1;
            }
            if (int.Parse(_v1[2]) < int.Parse(_v2[2]))
            {
                return -1;
            }

            return 0;
        }
        Debug.LogError("Version format is invalid. v1:" + v1 + " v2:" + v2);
        return 0;
    }
    string GetApkResourceVersion()
    {
        UnityEngine.Object sourceObj = Resources.Load("ResourcesVersion", typeof(PackageVersionFileObject));
        if (sourceObj == null)
        {
            Debug.Log("Resources do not release.");
            return "0.0.0";
        }
        PackageVersionFileObject temp_asset_file = (UnityEngine.Object.Instantiate(sourceObj) as PackageVersionFileObject);
        string _ret_value = temp_asset_file.Version;
        UnityEngine.Object.Destroy(temp_asset_file);
        return _ret_value;
    }
    string GetLocalVersion()
    {
        //Get local sd version.
        string _ret_version = "0.0.0";
        string _source_version_path = string.Format("{0}/melveria/version.xml", Application.persistentDataPath);
        if (!File.Exists(_source_version_path))
        {
            _source_version_path = string.Format("{0}/Resources/version.xml", Application.dataPath);
            if (!File.Exists(_source_version_path))
            {
                return _ret_version;
            }
        }
        FileStream stream = new FileStream(_source_version_path, FileMode.Open, FileAccess.Read);

        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.Load(stream);
        _ret_version = xmlDocument.DocumentElement.GetAttribute("Version");

        xmlDocument = null;
        stream.Close();
        stream = null;
        return _ret_version;
    }

    public static void UpkPack(string inPath, string outPath, ProgressDelegate progressCallBack)
    {
        Debug.Log("inpath:" + inPath + ", outpath:" + outPath);

        YZL.Compress.UPK.UPKFolder.PackFolderAsync(inPath, outPath, progressCallBack);
    }

    public static void UpkUnPack(string inPath, string outPath, ProgressDelegate progressCallBack)
    {
        Debug.Log("inpath:" + inPath + ", outpath:" + outPath);

        YZL.Compress.UPK.UPKFolder.UnPackFolderAsync(inPath, outPath, progressCallBack);
    }

    public static void LzmaPack(string inPath, string outPath, ProgressDelegate progressCallBack)
    {
        Debug.Log("inpath:" + inPath + ", outpath:" + outPath);

        YZL.Compress.LZMA.LZMAFile.CompressAsync(inPath, outPath, progressCallBack);
    }

    public static void LzmaUnPack(string inPath, string outPath, ProgressDelegate progressCallBack)
    {
        Debug.Log("inpath:" + inPath + ", outpath:" + outPath);

        YZL.Compress.LZMA.LZMAFile.DeCompressAsync(inPath, outPath, progressCallBack);
    }

    void SetUnPackageProgressCallBack(long all, long now)
    {
        double progressNow = (double)now / (double)all;
        mUnPackageProgress = (float)progressNow;
    }
    void SetDeCompressProgressCallBack(long all, long now)
    {
        double progressNow = (double)now / (double)all;
        mDeCompressProgress = (float)progressNow;
    }
    void SetSlider(float progress, string tips)
    {
        this.mSlider.value = progress * 100f;

        if (this.mSlider.value > mSlider.minValue && this.mSlider.value <= mSlider.maxValue)
            mDownloadProgress.text = this.mSlider.value.ToString() + "%";
        else
            mDownloadProgress.text = string.Empty;
        mDownloadTips.text = tips;
    }

    private static ResourceManager msThis;
    public GameObject mDownloadUI;
    public Slider mSlider;
    public Text mDownloadTips;
    public Text mDownloadProgress;

    public string mURL;
    string mRealUrl;

    string mVersionFilename;
    string mUpdateFilesFilename;
    Dictionary<string, AssetbundleInfo> mResourceToAssetbundle = new Dictionary<string, AssetbundleInfo>();
    Dictionary<string, string> mXMLAssetbundleMD5 = new Dictionary<string, string>();
    List<AssetbundleInfo> mBaseAssetbundleList = new List<AssetbundleInfo>();
    int mInitialBaseAssetBundleIter = 0;
    int mXMLAssetBundleMD5Iter = 0;
    string mVersionString;
    int mDownloadFileId = 0;
    string mDownloadPackageFileName;
    string mDownloadApkFileName;
    int mDownloadPackageID = 0;
    int mDownloadApkID = 0;
    Downloader mPackageDownloader = null;
    Downloader mApkDownLoader = null;
    string mUnPackageFilePath;
    float mUnPackageProgress = 0f;
    string mDeCompressPackageFileName;
    float mDeCompressProgress = 0f;
    bool mParsingVersion = false;
    int mRetryCount = 0;
    GameObject mSelectServer;

    Dictionary<string, string>.Enumerator mXMLAssetbundleMD5Enumerator;
    bool mParseXmlBreak = false;
    CheckResourceStateEnum mCheckResourceState = CheckResourceStateEnum.None;
}
