using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Text;
using LitJson;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;

namespace PRIBETRO.Engine
{
	public class PatchMgr
	{
		private static PatchMgr s_Inst = new PatchMgr();
		public bool IsUpdateSucceeded = false;//是否成功更新过
		public bool NeedRelaunchAfterUpdated = false;
		private bool m_Error;
		private bool m_DownloadConfirmed;
		private WWW m_WWW;

		private PatchMgr()
		{
		}

		public static PatchMgr Inst
		{
			get
			{
				return s_Inst;
			}
		}

		public static AssetBundle AssetBundleFromWWW(WWW www)
		{
			AssetBundle bundle = www.assetBundle;
			if (bundle != null)
			{
				return bundle;
			}
			return AssetBundle.LoadFromMemory(www.bytes);
		}

		public System.DateTime StartGameTime { get; set; }
		public System.DateTime ReachUpdateTime { get; set;}
		public System.DateTime UpdateSuccessTime { get; set;}
		public System.DateTime UpdateFailTime { get; set;}

		private System.DateTime m_StartUpdateTime = System.DateTime.MinValue; 

		public System.DateTime StartUpdateTime {
			get {
				return m_StartUpdateTime;
			}
			set {
				m_StartUpdateTime = value;
				IsUpdateSucceeded = false;
			}
		}

		private System.DateTime m_EndUpdateTime = System.DateTime.MinValue; 

		public System.DateTime EndUpdateTime {
			get {
				return m_EndUpdateTime;
			}
			set {
				m_EndUpdateTime = value;
				IsUpdateSucceeded = true;
			}
		}

		private Dictionary<string, bool> m_PatchedDict = new Dictionary<string, bool>();

		public EnumFilePatchStatus GetFilePatchStatus(string path)
		{
			bool isDeleted;
			if(!m_PatchedDict.TryGetValue(path, out isDeleted)) return EnumFilePatchStatus.NotPatched;
			return isDeleted ? EnumFilePatchStatus.IsDeleted : EnumFilePatchStatus.IsPatched;
		}
		
		private string VERSION_FILENAME = "version.txt";
		private string CHECKSUM_FILENAME = "checksum.asset";
		private string CHECKSUM_BUNDLE_NAME = "checksum.asset.bd";
		private string CODE_BUNDLE_PATH = "assets/res/code.bytes.bd";
		private string OBB_TAG_FILENAME = "obb.txt";
		private string LOCAL_PATCH_DIR = Application.persistentDataPath + "/patch/";


		public string PatchPath {
			get {
				return LOCAL_PATCH_DIR;
			}
		}

		private string LOCAL_PRE_PATCH_DIR = Application.persistentDataPath + "/prepatch/";
		
		private string REMOTE_VERSION_URL = "http://version.example:8080/get_version";
		private string BACKUP_REMOTE_VERSION_URL = "http://version.example:8080/get_version";
        
        private string REMOTE_PATCH_BASE_URL = "http://203.0.113.10:8424/server/patches/";
		private string REMOTE_GAME_BASE_URL = "http://203.0.113.10:8424/server/patches/";

		private string BACKUP_REMOTE_PATCH_BASE_URL = "http://203.0.113.10:8424/server/patches/";
		private string BACKUP_REMOTE_GAME_BASE_URL = "http://203.0.113.10:8424/server/patches/";
        
		private System.Random m_Random = new System.Random((int)System.DateTime.Now.ToBinary());

		private string LOCALDATA_PATH = Application.persistentDataPath + "/GameData/";
		private string SYNCLOAD_PATH = Application.persistentDataPath + "/GameData/SyncLoad/";
		private string MEDIA_PATH = Application.persistentDataPath + "/GameData/Media/";

		public EnumPatchStatus Status{ get; private set; }
		public EnumPatchResult Result{ get; private set; }

		public int NeedDownloadSize {
			get {
				return m_NeedDownloadTotalSize;
			}
		}

		public int DownloadedSize {
			get {
				return Math.Min (m_DownloadedSize + (int)(m_WWW == null ? 0 : m_WWW.progress * m_CurrentDownloadSize), m_NeedDownloadTotalSize);
			}
		}
		
		public int ExtratoringDetailNum {
			get;
			private set;
		}

		public int HasExtratoringDetailNum {
			get;
			private set;
		}
	    int m_LocalEngineVersion;
	    int m_LocalGameVersion;
	    int m_LocalPatchVersion;
        int m_RemoteMinEngineVersion;
        int m_RemoteGameVersion;
        int m_RemotePatchVersion;
		
		Dictionary<string, CheckSumData> m_LocalChecksumInfo;
		Dictionary<string, CheckSumData> m_LocalPatchedChecksumInfo;
		
		Dictionary<string, CheckSumData> m_RemoteChecksumInfo;
		PackageMetaInfo m_RemotePackageMetaInfo;
		
		Dictionary<string, CheckSumData> m_RemotePatchedChecksumInfo;
		PackageMetaInfo m_RemotePatchedPackageMetaInfo;
		
		Dictionary<string, CheckSumData> m_RemoteFinalChecksumInfo;
		
		Dictionary<string, int> m_NeedDownloadPackageSize;
        List<CheckSumData> m_NeedDownloadPackage2FileInfo;
        bool m_NeedDownloadCode = false;
	    int m_NeedDownloadTotalSize;
	    int m_CurrentDownloadSize;
	    int m_DownloadedSize;
		Dictionary<string, string> m_BuildConfig ;

		public string GameVersion {
			get {
                if (CClientVersion.g_VersionInfo == "DevelopmentBuild") {
					return "DevelopmentBuild";
				}
#if UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
				return m_LocalPatchVersion > 0 ? m_LocalGameVersion + "_" + m_LocalPatchVersion : m_LocalGameVersion.ToString();
#else
				return m_LocalGameVersion.ToString();
#endif
			}
		}

		private bool CheckError(EnumPatchResult r)
		{
			if(m_Error)
			{
				Result = r;
				Status = EnumPatchStatus.Done;
				Reset();
			}
			return m_Error;
		}
        
		public int EngineVersion
		{
			get{
                if (CClientVersion.g_VersionInfo == "DevelopmentBuild") {
					return -1;
				}
                return Convert.ToInt32(CClientVersion.g_VersionInfo);
			}
		}

		public IEnumerator StartUp(MonoBehaviour obj)
		{
            m_BuildConfig.Remove("IsTesting");
            m_BuildConfig.Remove("EngineVersion");
            m_BuildConfig.Remove("GameVersion");
            m_BuildConfig.Remove("PatchVersion");

			if (EngineVersion < 0)
			{
				Result = EnumPatchResult.Succeeded;
				Status = EnumPatchStatus.Done;
				Reset();
				yield break;
			}

			m_Error = false;
			Status = EnumPatchStatus.CheckOBB;
			yield return obj.StartCoroutine(CheckObbStatus(obj));
			if(CheckError(EnumPatchResult.FailedSDPermission))
			{
				yield break;
			}

			m_Error = false;
			Status = EnumPatchStatus.CheckVersion;

			ReachUpdateTime = System.DateTime.Now;
			LoadLocalVersion(true);
		    yield return obj.StartCoroutine(DownloadRemoteVersionCoroutine());
		    if(CheckError(EnumPatchResult.FailedDownloadRemoteVersion))
			{
		        Reset();
		        yield break;
		    }
		    
			Debug.Log("version check engine:" + m_LocalEngineVersion + " remote:" + m_RemoteMinEngineVersion);
			Debug.Log("version check game:" + m_LocalGameVersion + " remote:" + m_RemoteGameVersion);
			Debug.Log("version check patch:" + m_LocalPatchVersion + " remote:" + m_RemotePatchVersion);

			if(m_LocalEngineVersion < m_RemoteMinEngineVersion)
			{
				Result = EnumPatchResult.FailedNeedReinstall;
				Status = EnumPatchStatus.Done;
	            Reset();
	            yield break;
			}

			if (m_LocalGameVersion > m_RemoteGameVersion ||
				(m_LocalGameVersion == m_RemoteGameVersion && m_LocalPatchVersion >= m_RemotePatchVersion))
			{
				if (m_LocalEngineVersion > m_LocalGameVersion || (m_LocalEngineVersion == m_LocalGameVersion && m_LocalPatchVersion == 0))
				{
					RemoveDir("patch");
				}
				Result = EnumPatchResult.Succeeded;
				Status = EnumPatchStatus.Done;
				GenPatchedDict();
	            Reset();
				yield break;						
			}
			
			Status = EnumPatchStatus.CheckPatchList;
			yield return obj.StartCoroutine(LoadLocalChecksumFile(obj));
            yield return obj.StartCoroutine(DownloadRemoteChecksumFileCoroutine(obj));
			yield return obj.StartCoroutine(DownloadAssetBundleManifest(obj));
		    if(CheckError(EnumPatchResult.FailedDownloadPatchList))
			{
		        Reset();
		        yield break;
		    }

			GenPatchList();
            if(CheckError(EnumPatchResult.FailedDownloadPatchList))
			{
                Reset();
                yield break;
            }

			if(m_NeedDownloadPackage2FileInfo.Count > 0 || m_NeedDownloadCode)
			{
                m_DownloadConfirmed = false;
                Status = EnumPatchStatus.ConfirmDownloadPatch;
                while(!m_DownloadConfirmed)
                {
                    yield return null;
                }

                Status = EnumPatchStatus.DownloadPatch;
				StartUpdateTime = System.DateTime.Now;
                yield return obj.StartCoroutine(DownloadPatchCoroutine(obj));
                if(CheckError(EnumPatchResult.FailedDownloadPatch))
				{
	                Reset();
	                yield break;
	            }
				EndUpdateTime = System.DateTime.Now;
			}
			UpdateVersion();
			
			Result = EnumPatchResult.Succeeded;
			Status = EnumPatchStatus.Done;
			GenPatchedDict();
			Reset();

			if (NeedRelaunchAfterUpdated) {
				Debug.Log ("NeedRelaunchAfterUpdated !!! Start");
				Result = EnumPatchResult.NeedRelaunch;
				Status = EnumPatchStatus.Done;
			}
			else
				Debug.Log ("NeedRelaunchAfterUpdated !!! False");
		}

		IEnumerator CheckObbStatus(MonoBehaviour obj)
		{
			int count = 1;
			do {
				Debug.Log ("CheckObbStatus 1");
				//检查是否已经解压，得到忽略状态
				string filename = LOCAL_PATCH_DIR + OBB_TAG_FILENAME;
				if (File.Exists(filename))
				{
					Debug.Log ("CheckObbStatus 2");
					yield break;
				}
				Debug.Log ("CheckObbStatus 3");
				//需要继续下载
				string expPath = GooglePlayDownloader.GetExpansionFilePath ();
				if (expPath == null)
				{
					Debug.Log ("CheckObbStatus 4");
					m_Error = true;
					yield break;
				}
				Debug.Log ("CheckObbStatus 5");
				
				string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
				Debug.Log ("CheckObbStatus 6");
				if (mainPath != null)
				{
					Debug.Log ("CheckObbStatus 8");
					Status = EnumPatchStatus.ExtractorOBB;
					yield return obj.StartCoroutine (DecompressFileFromZip (mainPath, LOCAL_PATCH_DIR));
					Status = EnumPatchStatus.CheckOBBFinish;
				}
				else
				{
					Debug.Log ("CheckObbStatus 9");
					Status = EnumPatchStatus.DownloadOBB;
					yield return obj.StartCoroutine (DownloadOBBFromGP ());
				}
				count++;
				yield return null;
			} while (Status == EnumPatchStatus.CheckOBB && count < 3);
		}

		IEnumerator DecompressFileFromZip(string inputPath, string outputPath)
		{
			if (!Directory.Exists (outputPath)) {
				Directory.CreateDirectory (outputPath);
			}

			int BufferSize = 1048576;

			ExtratoringDetailNum = 0;
			HasExtratoringDetailNum = 0;
	
			//calc total
			using (ZipInputStream sourceZip = new ZipInputStream (File.Open (inputPath, FileMode.Open, FileAccess.Read, FileShare.Read))) {
				ZipEntry tempEntry = sourceZip.GetNextEntry ();
				while (tempEntry != null) {
					tempEntry = sourceZip.GetNextEntry ();
					ExtratoringDetailNum++;
				}
			}


			using (ZipInputStream zipStream = new ZipInputStream(File.Open(inputPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
			{
				string prefix = "assets/";
				ZipEntry zipEntry = zipStream.GetNextEntry();
				while (zipEntry != null)
				{
					if (zipEntry.IsDirectory)
					{
						string folderName = zipEntry.Name;
						//去掉assets前缀
						if (zipEntry.Name.StartsWith (prefix)) {
							folderName = zipEntry.Name.Substring (prefix.Length);
						}

						Directory.CreateDirectory (Path.Combine (outputPath, folderName));
					}
					else
					{
						//去掉assets前缀
						if (zipEntry.Name.StartsWith (prefix)) {
							string folderName = zipEntry.Name.Substring (prefix.Length);
							string outfolderName = Path.Combine (outputPath, Path.GetDirectoryName (folderName));
							if (!Directory.Exists (outfolderName)) {
								Directory.CreateDirectory (outfolderName);
							}
						}
						


						string fileName = Path.GetFileName(zipEntry.Name);
						if (!string.IsNullOrEmpty(fileName) && fileName.Trim().Length > 0)
						{
							//去掉assets前缀
							string outputFilename = zipEntry.Name;
							if (zipEntry.Name.StartsWith (prefix)) {
								outputFilename = zipEntry.Name.Substring (prefix.Length);
							}

							FileInfo info = new FileInfo(Path.Combine(outputPath, outputFilename));

							using (FileStream streamWriter = info.Create())
							{
								byte[] data = new byte[BufferSize];
								int size = 0;
								do
								{
									size = zipStream.Read(data, 0, BufferSize);
									streamWriter.Write(data, 0, size);
								} while (size == BufferSize);

								streamWriter.Flush();
								streamWriter.Close();
							}
						}
					}

					zipEntry = zipStream.GetNextEntry();
					HasExtratoringDetailNum++;
					yield return null;
				}
			}


			//mark
			string filename = LOCAL_PATCH_DIR + OBB_TAG_FILENAME;
			using(FileStream fs = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write))
			{
			}	
				
			SetFileNoBackup(filename);

			yield break;
		}

		IEnumerator DownloadOBBFromGP()
		{
			GooglePlayDownloader.FetchOBB ();
			Status = EnumPatchStatus.CheckOBBFinish;
			yield break;
		}

		public void ConfirmDownloadPatch()
		{
			m_DownloadConfirmed = true;
		}
		
		void Reset()
		{
			if(m_WWW != null)
			{
				m_WWW = null;
			}
			m_LocalChecksumInfo = null;
			m_LocalPatchedChecksumInfo = null;
			m_RemoteChecksumInfo = null;
			m_RemotePatchedChecksumInfo = null;
			m_RemoteFinalChecksumInfo = null;
			m_NeedDownloadPackage2FileInfo = null;
			m_NeedDownloadPackageSize = null;
		}
		
		public static string GetChannel()
		{
			string ret = string.Empty;
#if UNITY_IOS || UNITY_IPHONE
			ret = "ios";
#elif XIAOMI_2 || XIAOMI_3
            ret = "xiaomi";
#elif UNITY_ANDROID
			ret = "android";
#elif UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
            ret = "win32";
#elif APP_STORE
			ret = "app_store";
#elif PUB_TEST
			ret = "pub_test";
#endif
			return ret;
		}

		public static string GetPlatform()
		{
#if APP_STORE
			return "platform";
#elif UNITY_IOS || UNITY_IPHONE
            return "ios";
#elif XIAOMI_2 || XIAOMI_3
            return "xiaomi";
#elif UNITY_ANDROID
			return "android";
#elif UNITY_STANDALONE_WIN || UNITY_EDITOR_WIN
			return "win32";
#else
			return "win32";
#endif
		}

		string GetRandomURLParam()
		{
			StringBuilder sb = new StringBuilder(10);
			for(int i = 0; i < 9; i++)
			{
				sb.Append((char)('a' + m_Random.Next(26)));
			}
			sb[4] = '=';
			return sb.ToString();
		}
		
		string _GetRemoteVersionURL(string baseURL)
		{
			return baseURL;
		}
		
		public string GetRemoteVersionURL(bool backup)
		{
			string versionUrlInfo = GetBuildConfig(backup ? "version_backup_url" : "version_url");
			if(string.IsNullOrEmpty(versionUrlInfo))
				versionUrlInfo = _GetRemoteVersionURL(backup ? BACKUP_REMOTE_VERSION_URL : REMOTE_VERSION_URL);
			return versionUrlInfo;
		}
		
		void CreateDirIfNotExist(string dir)
		{
			if(!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}

		bool ParseVersion(string versionInfo, out int engineVersion, out int gameVersion, out int patchVersion,out string remote_game_base_url,out string backup_remote_game_base_url)
		{
			if(!string.IsNullOrEmpty(versionInfo))
			{	
				//解析json
				try{
					JsonData data = JsonMapper.ToObject(versionInfo);
					if(data != null){
						engineVersion = int.Parse( data["min_ver"].ToString());
						gameVersion =int.Parse(  data["max_ver"].ToString());
						remote_game_base_url = data["resource_url"].ToString();
						backup_remote_game_base_url = data["resource_url"].ToString();
						patchVersion = 0;
						return true;
					}
				}catch(Exception)
				{
					Debug.LogError("error parsing version info: " + versionInfo);
				}
			}
			engineVersion = EngineVersion;
			gameVersion = EngineVersion;
			patchVersion = 0;
			remote_game_base_url = REMOTE_GAME_BASE_URL;
			backup_remote_game_base_url = BACKUP_REMOTE_GAME_BASE_URL;
			return false;
		}
		
		void LoadLocalVersion(bool checkOverwriteInstall = false)
		{
			m_LocalEngineVersion = EngineVersion;
			m_LocalGameVersion = EngineVersion;
			m_LocalPatchVersion = 0;
			string filename = LOCAL_PATCH_DIR + VERSION_FILENAME;
			if(File.Exists(filename))
			{
				try
				{
					m_LocalGameVersion = int.Parse(File.ReadAllLines(filename, System.Text.Encoding.ASCII)[0]);
				}
				catch(IOException)
				{
					Debug.LogError("IOException when reading local game version");
				}
				catch(FormatException)
				{
					Debug.LogError("format error when reading local game version : " + filename);
				}
				catch(IndexOutOfRangeException)
				{
					Debug.LogError("empty local game version : " + filename);
				}
			}
			if(m_LocalEngineVersion > m_LocalGameVersion && checkOverwriteInstall)
			{
				RemoveDir("patch");
				m_LocalGameVersion = EngineVersion;
			}
		}

		public string GetChannelName()
		{
			string online_test = GetBuildConfig("ONLINE_TEST");
			if (!string.IsNullOrEmpty(online_test) &&
				online_test == "1")
			{
				if("ios".Equals(GetPlatform()))
				{
					return "online_test_ios";
				}
				else
				{
					return "online_test_android";
				}
			}

			string retVal = GetChannel();
			if ("ios".Equals (GetPlatform ())) {
				retVal = "app_store";
			}

			if (retVal == null) {
				retVal = string.Empty;
			}

			return retVal;
		}

	    IEnumerator DownloadRemoteVersionCoroutine()
	    {
			Debug.Log("fbpatch_downloadRemoteVersionCoroutine");

	        //初始化数据
	        m_RemoteMinEngineVersion = -1;
	        m_RemoteGameVersion = -1;
	        
			string URL = GetRemoteVersionURL(false);

			StringBuilder urlBuilder = new StringBuilder(URL);
			urlBuilder.Append("?client_version=");
			urlBuilder.Append(m_LocalEngineVersion);
			urlBuilder.Append("&mode=");
			urlBuilder.Append(GetChannelName());
			URL = urlBuilder.ToString();

			Debug.Log(string.Format("get_version1: {0}", URL));

	        m_WWW = new WWW(URL);
	        yield return m_WWW;

			yield return null;


	        if(!string.IsNullOrEmpty(m_WWW.error))
	        {
	            URL = GetRemoteVersionURL(true);
				urlBuilder = new StringBuilder(URL);
				urlBuilder.Append("?client_version=");
				urlBuilder.Append(m_LocalEngineVersion);
				urlBuilder.Append("&mode=");
				urlBuilder.Append(GetChannelName());
				URL = urlBuilder.ToString();

				Debug.Log(string.Format("get_version2: {0}", URL));

				m_WWW = new WWW(URL);
				yield return m_WWW;
                yield return null;
				if(!string.IsNullOrEmpty(m_WWW.error))
				{
					m_WWW = null;
					m_Error = true;
					yield break;
				}
	        }
			
	        int remoteMinEngineVersion;
	        int remoteGameVersion;
	        int remotePatchVersion;
			string remote_game_base_url;
			string backup_remote_game_base_url;
			if(!ParseVersion(m_WWW.text, out remoteMinEngineVersion, out remoteGameVersion, out remotePatchVersion, out remote_game_base_url, out backup_remote_game_base_url))
			{
				m_WWW = null;
				m_Error = true;
				
				yield break;
			}

	        m_RemoteMinEngineVersion = remoteMinEngineVersion;
			m_RemoteGameVersion = remoteGameVersion;
			m_RemotePatchVersion = remotePatchVersion;
			REMOTE_GAME_BASE_URL = remote_game_base_url;
			BACKUP_REMOTE_GAME_BASE_URL = backup_remote_game_base_url;
			
			m_WWW = null;
	    }
                				
		IEnumerator LoadLocalChecksumFile(MonoBehaviour obj)
		{
			//确保m_LocalPatchedChecksumInfo对象存在
			string url = PluginCommonInfo.WWW_PREFIX + Application.streamingAssetsPath + "/assets/" + CHECKSUM_BUNDLE_NAME;
			yield return obj.StartCoroutine(LoadChecksumAssetFromURL(url, 
				(Dictionary<string, CheckSumData> dict, PackageMetaInfo _) =>
				{
					m_LocalChecksumInfo = dict;
				}, 
				() =>{ m_LocalChecksumInfo = new Dictionary<string, CheckSumData>(); })
				);
			if(m_Error)
			{
				Debug.LogError("error when loading local checksum bundle: " + url);
				yield break;
			}
			if(m_LocalEngineVersion < m_LocalGameVersion || (m_LocalEngineVersion == m_LocalGameVersion && m_LocalPatchVersion > 0))
			{
                string fileName = LOCAL_PATCH_DIR + CHECKSUM_FILENAME;
				if(File.Exists(fileName))
				{
					m_LocalPatchedChecksumInfo = ParseChecksumFile(fileName);
				}
				else
				{
					Debug.LogError("error when loading checksum asset: " + fileName);
					m_Error = true;
				}
			}
			else
			{
				m_LocalPatchedChecksumInfo = new Dictionary<string, CheckSumData>();
			}
        }
		
		
		public string  GetBundlePathInLocalPatchedDict(string bundlename)
		{
			if(m_PatchedDict == null)
			{
 				return null;
			}
            if(m_PatchedDict.ContainsKey(bundlename))
            {
                if (!m_PatchedDict[bundlename])
                {

					return Application.persistentDataPath + "/patch/"+bundlename;
                }
			}

			return null;
		}

		string GetRemoteGameBaseURL(int backup)
		{
			string platform = "win32";
			if (Application.platform == RuntimePlatform.Android)
			{
				platform = "android";
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				platform = "ios";
			}
			string remoteGameBaseURLKey = "game_url";
			string remoteGameBaseURL = REMOTE_GAME_BASE_URL;
			if (backup == 1)
			{
				remoteGameBaseURLKey = "backup_game_url";
				remoteGameBaseURL = BACKUP_REMOTE_GAME_BASE_URL;
			}
			return GetBuildConfigWithDefaultValue(remoteGameBaseURLKey, remoteGameBaseURL) + m_RemoteGameVersion + "/" + platform + "/";
		}
		
		string GetRemotePatchBaseURL(int backup)
		{
			string platform = "win32";
			if (Application.platform == RuntimePlatform.Android)
			{
				platform = "android";
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				platform = "ios";
			}
			string remotePatchBaseURLKey = "patch_url";
			string remotePatchBaseURL = REMOTE_PATCH_BASE_URL;
			if (backup == 1)
			{
				remotePatchBaseURLKey = "backup_patch_url";
				remotePatchBaseURL = BACKUP_REMOTE_PATCH_BASE_URL;
			}
			return GetBuildConfigWithDefaultValue(remotePatchBaseURLKey, remotePatchBaseURL) + m_RemoteGameVersion +"p"+m_RemotePatchVersion+"/" + platform + "/";
		}
		
		IEnumerator DownloadRemoteChecksumFileCoroutine(MonoBehaviour obj)
		{
			string url = GetRemoteGameBaseURL(0) + "assets/" + CHECKSUM_BUNDLE_NAME;
			string url2 = GetRemoteGameBaseURL(1) + "assets/" + CHECKSUM_BUNDLE_NAME;
			yield return obj.StartCoroutine(LoadChecksumAssetFromURL(url, 
				(Dictionary<string, CheckSumData> dict, PackageMetaInfo packageMetaInfo) =>
				{
					m_RemoteChecksumInfo = dict;
					m_RemotePackageMetaInfo = packageMetaInfo;
				}, 
				() =>{ m_Error = true; }));
			
			//如果有备用url, 则尝试使用备用url
			if(m_Error && url2 != url)
			{
				 m_Error = false;
				
				yield return obj.StartCoroutine(LoadChecksumAssetFromURL(url2, 
					(Dictionary<string, CheckSumData> dict, PackageMetaInfo packageMetaInfo) =>
					{
						m_RemoteChecksumInfo = dict;
						m_RemotePackageMetaInfo = packageMetaInfo;
					}, 
					() =>{ m_Error = true; }));
			}
			
			if(m_Error)
			{
				Debug.LogError("error when downloading checksum bundle: " + url);
				yield break;
			}

			if(m_RemotePatchVersion > 0)
			{
				//remote patched checksum info
				string patchURL = GetRemotePatchBaseURL(0) + "assets/" + CHECKSUM_BUNDLE_NAME;
				string patchURL2 = GetRemotePatchBaseURL(1) + "assets/" + CHECKSUM_BUNDLE_NAME;
				yield return obj.StartCoroutine(LoadChecksumAssetFromURL(patchURL, 
					(Dictionary<string, CheckSumData> dict, PackageMetaInfo packageMetaInfo) =>
					{
						m_RemotePatchedChecksumInfo = dict;
						m_RemotePatchedPackageMetaInfo = packageMetaInfo;
					}, 
					() =>{ m_Error = true; }));
				
				//如果有备用url, 则尝试使用备用url
				if(m_Error && patchURL2 != patchURL)
				{
					m_Error = false;
					
					yield return obj.StartCoroutine(LoadChecksumAssetFromURL(patchURL2, 
						(Dictionary<string, CheckSumData> dict, PackageMetaInfo packageMetaInfo) =>
						{
							m_RemotePatchedChecksumInfo = dict;
							m_RemotePatchedPackageMetaInfo = packageMetaInfo;
						}, 
						() =>{ m_Error = true; }));
				}
			}
			else
			{
				m_RemotePatchedChecksumInfo = new Dictionary<string, CheckSumData>();
			}
		}
		
		Dictionary<string, CheckSumData> ParseChecksumFile(string fileName)
		{
			Dictionary<string, CheckSumData> dict = new Dictionary<string, CheckSumData>();
			using (FileStream fs = new FileStream(fileName, FileMode.Open))
			{
				if(fs != null)
				{
					BinaryFormatter bf = new BinaryFormatter();
					List<CheckSumData> checksumDataList = bf.Deserialize(fs) as List<CheckSumData>;
					if(checksumDataList != null)
					{
						for(int i = 0; i < checksumDataList.Count; ++ i)
						{
							CheckSumData csd = checksumDataList[i];
							dict.Add(csd.filename, csd);
						}
					}
				}
			}
			
			return dict;
		}
		
		Dictionary<string, CheckSumData> ParseChecksumAsset(CResourceCheckSumData data)
		{
			Dictionary<string, CheckSumData> dict = new Dictionary<string, CheckSumData>();
			if(data != null && data.GlobalData != null)
			{
				for(int i = 0; i < data.GlobalData.Count; ++ i)
				{
					CheckSumData csd = data.GlobalData[i];
					dict.Add(csd.filename, csd);
				}
			}
			
			return dict;
		}
		
		IEnumerator LoadChecksumAssetFromURL(string url, 
			Action<Dictionary<string, CheckSumData>, PackageMetaInfo> OnSuccess, 
			Action OnFailed)
		{

			m_WWW = new WWW(url);
			yield return m_WWW;

			yield return null;

			if(!string.IsNullOrEmpty(m_WWW.error))
			{
				m_WWW = null;
				OnFailed();
				yield break;
			}
			AssetBundle bundle = AssetBundleFromWWW( m_WWW );
			m_WWW = null;
			if(bundle == null)
			{
				OnFailed();
				yield break;
			}
			CResourceCheckSumData asset = bundle.LoadAsset<CResourceCheckSumData>(CHECKSUM_FILENAME);
			bundle.Unload(false);
			if(asset == null)
			{
				OnFailed();
				yield break;
			}

			Dictionary<string, CheckSumData> dict = ParseChecksumAsset(asset);
			OnSuccess(dict, asset.packageMetaInfo);			
		}
		
		Dictionary<string, CheckSumData> MergeChecksumInfo(Dictionary<string, CheckSumData> baseInfo, Dictionary<string, CheckSumData> patchInfo)
		{
			Dictionary<string, CheckSumData> retDict = new Dictionary<string, CheckSumData>();
			foreach(KeyValuePair<string, CheckSumData> pair in baseInfo)
			{
				retDict.Add(pair.Key, pair.Value);
			}
			
			foreach(KeyValuePair<string, CheckSumData> pair in patchInfo)
			{
				if(pair.Value.IsDeleted)
				{
					retDict.Remove(pair.Key);
				}
				else if(retDict.ContainsKey(pair.Key))
				{
					retDict[pair.Key] = pair.Value;	
				}
				else
				{
					retDict.Add(pair.Key, pair.Value);
				}
			}
			return retDict;
		}
		
		void GenPatchList()
		{
			var mergedLocalChecksumInfo = MergeChecksumInfo(m_LocalChecksumInfo, m_LocalPatchedChecksumInfo);
			var mergedRemoteChecksumInfo = MergeChecksumInfo(m_RemoteChecksumInfo, m_RemotePatchedChecksumInfo);
			
			List<CheckSumData> needDownloadPackage2FileInfo = new List<CheckSumData>();
			Dictionary<string, int> needDownloadPackageSize = new Dictionary<string, int>();
			
			int needDownloadTotalSize = 0;

            bool needDownloadCode = false;
			
			foreach(var remoteChecksumInfo in mergedRemoteChecksumInfo)
			{
				bool needDownload = true;
				
				CheckSumData remoteChecksum = remoteChecksumInfo.Value;
				CheckSumData localChecksum;
				if (mergedLocalChecksumInfo.TryGetValue(remoteChecksumInfo.Key, out localChecksum))
				{
					if (remoteChecksum.checksum1.Equals(localChecksum.checksum1, StringComparison.OrdinalIgnoreCase))
					{
						needDownload = false;
					}
				}

				if (needDownload)
				{
					if (remoteChecksum.filename == CODE_BUNDLE_PATH)
					{
						needDownloadCode = true;
						needDownloadTotalSize += remoteChecksum.filesize;
						NeedRelaunchAfterUpdated = true;
						Debug.Log("we need to download code bundle...");
					}
					else
					{
						needDownloadPackage2FileInfo.Add(remoteChecksum);
						int originSize = remoteChecksum.filesize;
						needDownloadPackageSize.Add(remoteChecksum.filename, originSize);
						needDownloadTotalSize += originSize;
					}
				}
			}
			
			foreach(var localChecksumInfo in mergedLocalChecksumInfo)
			{
				if (!mergedRemoteChecksumInfo.ContainsKey(localChecksumInfo.Key))
				{
					string path = LOCAL_PATCH_DIR + localChecksumInfo.Key;
					if (File.Exists(path))
						File.Delete(path);
				}
			}
			
			m_NeedDownloadPackageSize = needDownloadPackageSize;
            m_NeedDownloadPackage2FileInfo = needDownloadPackage2FileInfo;
            m_NeedDownloadCode = needDownloadCode;
            m_NeedDownloadTotalSize = needDownloadTotalSize;
			
			m_RemoteFinalChecksumInfo = mergedRemoteChecksumInfo;
		}

		IEnumerator DownloadFile(List<string> urls)
		{
			for (int i = 0; i < urls.Count; ++i)
			{
				string url = GetRemoteGameBaseURL(0) + urls[i];
				
				int tryCount = (i == 0 ? 3 : 1);
				for (int j = 0; j < tryCount; ++j)
				{
					m_WWW = new WWW(url);
					yield return m_WWW;

					yield return null;

					if (string.IsNullOrEmpty(m_WWW.error))
					{
						yield break;
					}
					
					yield return new WaitForSeconds(0.5f);
				}
			}
			
			m_WWW = null;
			m_Error = true;
        }
		
		IEnumerator DownloadAssetBundleManifest(MonoBehaviour obj)
		{
			List<string> urls = new List<string>();
			string name = "Android";
			urls.Add(name);
			yield return obj.StartCoroutine(DownloadFile(urls));
			
			if (m_Error) yield break;
			
			byte[] data = m_WWW.bytes;
			m_WWW = null;
			string filename = LOCAL_PATCH_DIR + name;
			WriteAllBytes(filename, data, 0, data.Length);
		}

        IEnumerator DownloadPatchCoroutine(MonoBehaviour obj)
        {
            m_DownloadedSize = 0;
			foreach(var checksum in m_NeedDownloadPackage2FileInfo)
            {

				if (checksum.filename.Contains(" "))
				{
					m_CurrentDownloadSize = m_NeedDownloadPackageSize[checksum.filename];
					m_DownloadedSize += m_CurrentDownloadSize;
					continue;
				}

                List<string> urls = new List<string>();
                urls.Add(checksum.filename);
                m_CurrentDownloadSize = m_NeedDownloadPackageSize[checksum.filename];
                yield return obj.StartCoroutine(DownloadFile(urls));
                if (m_Error) yield break;
				
                byte[] data = m_WWW.bytes;
				m_WWW = null;
                if (data.Length != m_CurrentDownloadSize)
				{
                    m_Error = true;
					yield break;
				}
				
                string filename = LOCAL_PATCH_DIR + checksum.filename;

				WriteAllBytes(filename, data, 0, checksum.filesize);
                m_DownloadedSize += m_CurrentDownloadSize;
			}

            if (m_NeedDownloadCode)
            {
                List<string> urls = new List<string>();
                CheckSumData codeInfo;
				if(m_RemotePatchedChecksumInfo.TryGetValue(CODE_BUNDLE_PATH, out codeInfo))
				{
					urls.Add(CODE_BUNDLE_PATH);
				}
				else if(m_RemoteChecksumInfo.TryGetValue(CODE_BUNDLE_PATH, out codeInfo))
				{
					urls.Add(CODE_BUNDLE_PATH);
				}
				else
				{
					m_Error = true;
					yield break;
				}
                m_CurrentDownloadSize = codeInfo.filesize;
                yield return obj.StartCoroutine(DownloadFile(urls));
                if (m_Error) yield break;

                byte[] data = m_WWW.bytes;
				m_WWW = null;
                if (data.Length != m_CurrentDownloadSize)
				{
                    m_Error = true;
					yield break;
				}

                string checksumInFile = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(data));
                if (!checksumInFile.Equals(codeInfo.checksum1, StringComparison.OrdinalIgnoreCase))
				{
                    m_Error = true;
					yield break;
				}

                string filename = LOCAL_PATCH_DIR + CODE_BUNDLE_PATH;
				WriteAllBytes(filename, data);

                m_DownloadedSize += m_CurrentDownloadSize;
            }
        }

		void GenPatchedDict()
		{
			m_PatchedDict = new Dictionary<string, bool>();
			string fileName = LOCAL_PATCH_DIR + CHECKSUM_FILENAME;
			if(File.Exists(fileName))
			{
				Dictionary<string,CheckSumData> dict = ParseChecksumFile(fileName);
				foreach(KeyValuePair<string, CheckSumData> pair in dict)
				{
					m_PatchedDict.Add(pair.Key, pair.Value.IsDeleted);
				}
			}	
		}
		
		void UpdateVersion()
		{
			var localInfo = m_LocalChecksumInfo;
            var mergedInfo = m_RemoteFinalChecksumInfo;
            List<CheckSumData> finalPatchedFileInfo = new List<CheckSumData>();
            foreach(var remoteChecksumInfo in mergedInfo)
            {
                bool needDownload = true;
                CheckSumData remoteChecksum = remoteChecksumInfo.Value;
                CheckSumData localChecksum;
                if (localInfo.TryGetValue(remoteChecksumInfo.Key, out localChecksum))
                {
                    if (remoteChecksum.checksum1 == localChecksum.checksum1)
                    {
                        needDownload = false;
                    }
                }
                if (needDownload)
                {
                    finalPatchedFileInfo.Add(remoteChecksum);
                }
            }

            foreach(var localChecksumInfo in localInfo)
            {
                if (!mergedInfo.ContainsKey(localChecksumInfo.Key))
                {

                    CheckSumData removeData = new CheckSumData(localChecksumInfo.Key, -1, string.Empty, string.Empty, -1, -1);
                    finalPatchedFileInfo.Add(removeData);
                }
            }
			
			string checksumFile = LOCAL_PATCH_DIR + CHECKSUM_FILENAME;
            CreateDirIfNotExist(Path.GetDirectoryName(checksumFile));
            using (FileStream fs = new FileStream(checksumFile, FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, finalPatchedFileInfo);
                fs.Flush();
                fs.Close();
            }
            SetFileNoBackup(checksumFile);

			string localFile = LOCAL_PATCH_DIR + VERSION_FILENAME;
			CreateDirIfNotExist(Path.GetDirectoryName(localFile));
			File.WriteAllText(localFile, m_RemoteGameVersion.ToString(), System.Text.Encoding.ASCII);
			SetFileNoBackup(localFile);
            
			m_LocalGameVersion = m_RemoteGameVersion;
		    m_LocalPatchVersion = m_RemotePatchVersion;
        }

		// 客户端代码的缓存目录
		public string GameCachePath 
		{
			get 
			{ 
				return Application.persistentDataPath + "/GameCache/";
			}
		}

		public void RemoveGameCacheIfNeeded()
		{
			bool shouldDelete = true;
			
			string cacheVersionFile = GameCachePath + "version.txt";
			
			try
			{
				if(File.Exists(cacheVersionFile))
				{
					var line = File.ReadAllText(cacheVersionFile);

				    if (line != "DevelopmentBuild" && line == GameVersion)
					{
						shouldDelete = false;
					}
				}
			}
			catch (Exception)
			{
			}
			
			
			if(shouldDelete)
			{
				var cachePath = GameCachePath;
				if (Directory.Exists(cachePath))
					Directory.Delete(cachePath, true);
					
				CreateDirIfNotExist(cachePath);
				File.WriteAllText(cacheVersionFile, GameVersion);
				SetFileNoBackup(cacheVersionFile);
			}
		}

		//udpate status
		public EnumCopySyncLoadFileStatus CopySyncLoadFileStatus
		{ 
			get; private set;
		}
		
		public EnumCopySyncLoadFileResult CopySyncLoadFileResult
		{
			get; private set;
		}
		
		public float CopySyncLoadFileProgress
		{
			get; private set;
		}
		
		//file path
		public string SyncLoadPath
		{
			get
			{
				return SYNCLOAD_PATH;
			}
		}

		public string MediaPath
		{
			get
			{
				return MEDIA_PATH;
			}
		}

		//判断
		public bool NeedCopySyncLoadResource()
		{
			bool need = true;
			
			string versionFile = LOCALDATA_PATH + "Version.txt";

			if (CClientVersion.g_VersionInfo != "DevelopmentBuild" && File.Exists(versionFile))
			{
				string versionLine = File.ReadAllText(versionFile, Encoding.UTF8);
				if (versionLine == CClientVersion.g_VersionInfo)
				{
					need = false;
				}
			}

			return need;
		}
		
		string[] ReadFileLines(string path)
		{
			string[] lines = null;
	        try
			{
				lines = File.ReadAllLines(path);
			}
			catch (System.Exception)
			{
			}
	        return lines;
		}

		void WriteAllBytes(string path, byte[] data)
		{
			WriteAllBytes(path, data, 0, data.Length);
		}

		void WriteAllBytes(string path, byte[] data, int start, int count)
		{
			string dir = Path.GetDirectoryName(path);
			CreateDirIfNotExist(dir);
			if (File.Exists(path))
				File.Delete(path);
			using (FileStream fs = File.OpenWrite(path))
			{
				fs.Write(data, start, count);
				fs.Close();
			}
			
			SetFileNoBackup(path);
		}
		
		public string GetBuildConfig(string key)
		{
			string value;
			if(m_BuildConfig != null && m_BuildConfig.TryGetValue(key, out value))
				return value;
			return string.Empty;
		}

		string GetBuildConfigWithDefaultValue(string key, string val)
		{
			string value = GetBuildConfig(key);
			return string.IsNullOrEmpty(value) ? val : value;
		}
		
		public IEnumerator LoadBuildConfig()
		{
			m_BuildConfig = new Dictionary<string, string>();
			bool loaded = false;
			string filename = PatchPath + "build_config.txt";
			if(System.IO.File.Exists(filename))
			{
				try
				{
					string content = System.IO.File.ReadAllText(filename);
					m_BuildConfig = ParseBuildConfig(content);
					loaded = true;
					Debug.Log("loadBuildConfig1:"+filename);
				}
				catch
				{
				}
			}

			if(!loaded)
			{
				var www = new WWW(PluginCommonInfo.WWW_PREFIX + Application.streamingAssetsPath + "/build_config.txt");
				yield return www;
				if(!string.IsNullOrEmpty(www.error))
				{
					yield break;
				}
				
				m_BuildConfig = ParseBuildConfig(www.text);
				Debug.Log ("loadBuildConfig2");
			}
		}

		private Dictionary<string, string> ParseBuildConfig(string content)
		{
			Dictionary<string, string> retVal = new Dictionary<string, string>();
			Debug.Log("parseContent:"+content);

			string[] lines = content.Split('\n');
			if(lines != null)
			{
				foreach(string lineRaw in lines)
				{
					string line = lineRaw.Trim();
					if(line.Length > 0)
					{
						int index = line.IndexOf('=');
						if(index > 0 && index + 1 < line.Length)
						{
							string key = line.Substring(0, index).Trim();
							string val = line.Substring(index + 1).Trim();
							if(!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val))
							{
								retVal.Add(key, val);
							}
						}
					}
				}	
			}
			return retVal;
		}

		public void RemoveFile(string filename)
		{
			try
			{
				filename = Application.persistentDataPath + "/" + filename;
				if(File.Exists(filename))
				{
					File.Delete(filename);
				}
			}
			catch
			{
			}
		}
		
		public void AddFile(string filename, string data)
		{
			try
			{
				filename = Application.persistentDataPath + "/" + filename;
				WriteAllBytes(filename, System.Text.Encoding.ASCII.GetBytes(data));
			}
			catch
			{
			}
		}
		
		public void RemoveDir(string dir)
		{
			try
			{
				dir = Application.persistentDataPath + "/" + dir;
				if(Directory.Exists(dir))
				{
					Directory.Delete(dir, true);
				}
			}
			catch
			{
			}
		}
		
		private static void SetFileNoBackup(string path)
		{
#if UNITY_EDITOR||UNITY_IPHONE
		#if UNITY_EDITOR
			if (path.StartsWith(Application.persistentDataPath))
		#endif
			{
				UnityEngine.iOS.Device.SetNoBackupFlag(path);
			}
#endif
		}

		public static byte[] PACKAGE_HEADER = Encoding.UTF8.GetBytes("QNYHPKG");

		struct DownloadFileInfo
		{
			public DownloadFileInfo(CheckSumData info, int off)
			{
				fileinfo = info;
				offset = off;
			}
			public CheckSumData fileinfo;
			public int offset;
		}
	}
}
