/*
 * Loads the game launcher prefab and instantiates it, either from the patched bundle in the patch
 * path or from the bundle shipped in streaming assets. Status, Result and PreloadResourceProgress
 * are public state that the launch window polls each frame. The class also provides a byte cipher
 * in which each output byte feeds the next key byte.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;

namespace PRIBETRO.Engine
{
	public class Launcher
	{
		/// <summary>
		/// Native entry point declared from the UnityHelper library; it takes a code buffer with
		/// its size, a build type and a version string.
		/// </summary>
		[DllImport("UnityHelper")]
		private static extern bool LoadGame (System.IntPtr code, int size, int buildType, string version);

		private WWW m_WWW = null;

		#region Launch
		const string keyStr = "<ENCRYPTION_KEY>";
		const string headStr = "163.@LUAHEAD";
		
		/// <summary>
		/// Eagerly created single instance; the constructor is private, so Inst is the only way in.
		/// </summary>
		private static Launcher s_Inst = new Launcher();

		public static Launcher Inst
		{
			get
			{
				return s_Inst;
			}
		}

		private GameObject m_LauncherGO = null;

		// 资源
		private string CODE_ASSET_NAME = "assets/res/code.bytes";

		private string CODE_BUNDLE_NAME = "assets/res/code.bytes.bd";

        private string GAMELAUNCHER_ASSET_NAME = "gamelauncher.prefab";

		private string GAMELAUNCHER_BUNDLE_NAME = "assets/fblobby/gamelauncher.prefab.bd";

		public EnumLauncherResult Result { get; set; }
		public EnumLauncherStatus Status { get; set; }
		public float PreloadResourceProgress { get; set; }
		public bool UseBundle { get; private set; }

		private Launcher() 
		{
			UseBundle = true;
		}

		/// <summary>
		/// Chooses the patched bundle when PatchMgr marks it as patched and otherwise reads the
		/// bundled copy from streaming assets.
		/// </summary>
		public IEnumerator LaunchGameCoroutine()
		{
			Status = EnumLauncherStatus.LoadGameLauncher;
			PreloadResourceProgress = 0.0f;

			Status = EnumLauncherStatus.LoadCommon;

			// 加载 GameLauncher
			GameObject prefab = null;
			// Records how far loading got, for the failure log: 1 means the file is marked
			// patched, 2 that it exists on disk, 3 that the bundle loaded; 4 to 6 are the same
			// steps on the streaming-assets path. A patched file missing on disk logs code 1.
			int launchCode = 0;
			if (UseBundle)
			{
				if (PatchMgr.Inst.GetFilePatchStatus(GAMELAUNCHER_BUNDLE_NAME) == EnumFilePatchStatus.IsPatched)
				{
					launchCode = 1;
					string path = PatchMgr.Inst.PatchPath + GAMELAUNCHER_BUNDLE_NAME;
					if (File.Exists(path))
					{
						launchCode = 2;
						var assetBundle = UnityEngine.AssetBundle.LoadFromFile(path);
						if (assetBundle != null)
						{
							launchCode = 3;
							prefab = assetBundle.LoadAsset(GAMELAUNCHER_ASSET_NAME) as GameObject;
							// Unload(false) frees the bundle but keeps the prefab that was already
							// loaded from it, so it can still be instantiated below.
							assetBundle.Unload(false);
						}
					}
				}
				else
				{
					launchCode = 4;
                    m_WWW = new WWW(PluginCommonInfo.WWW_PREFIX + Application.streamingAssetsPath + "/" + GAMELAUNCHER_BUNDLE_NAME);
					yield return m_WWW;

                    yield return null;

					// The WWW field is cleared once the bundle has been taken from it.
					AssetBundle bundle = PatchMgr.AssetBundleFromWWW(m_WWW);
					m_WWW = null;

					launchCode = 5;
					if (bundle != null)
					{
						launchCode = 6;
						prefab = bundle.LoadAsset(GAMELAUNCHER_ASSET_NAME) as GameObject;
						bundle.Unload(false);
					}
				}
			}

			// Any failed step leaves the prefab null; the status goes to Done with a Failed
			// result, so the polling window stops.
			if (prefab == null)
			{
				Status = EnumLauncherStatus.Done;
				Result = EnumLauncherResult.Failed;
                Debug.LogError("Launcher11 failed to load GameLauncher.prefab: " + GAMELAUNCHER_ASSET_NAME + ", code " + launchCode);
				yield break;
			}

		    Debug.Log("Launcher11 launchCode = " + launchCode);
            Debug.Log("Launcher11 - 1");

			// 启动 GameLauncher
			m_LauncherGO = GameObject.Instantiate(prefab) as GameObject;
            Debug.Log("Launcher11 - 2");
		}

		/// <summary>
		/// Destroys the instantiated launcher object once the window reports success.
		/// </summary>
		public void OnLaunchSucceeded()
		{
			GameObject.Destroy(m_LauncherGO);
		}

		/// <summary>
		/// XOR stream cipher that works in place: the input array is changed and returned. The
		/// starting key byte is picked by the array length modulo the key length, and each
		/// plaintext byte is then added to the key with byte wraparound. Example: byte 0x41 with
		/// key 0x05 becomes 0x44, and the next key is 0x46.
		/// </summary>
		public byte[] Encrypt(byte[] codeByte)
		{
			byte[] keyByte = System.Text.Encoding.Default.GetBytes(keyStr);
			byte privKey = keyByte [codeByte.Length % keyByte.Length]; 
			for (int i = 0; i < codeByte.Length; ++i) {
				byte tmp = codeByte [i];
				codeByte [i] = (byte)(codeByte [i] ^ privKey);
				privKey += tmp;
			}
			return codeByte;
		}

		/// <summary>
		/// Inverse of Encrypt, also in place: adding the decrypted byte to the key reproduces the
		/// same key sequence, because Encrypt added the plaintext byte.
		/// </summary>
		public byte[] Decrypt(byte[] codeByte)
		{
			byte[] keyByte = System.Text.Encoding.Default.GetBytes(keyStr);
			byte privKey = keyByte [codeByte.Length % keyByte.Length]; 
			for (int i = 0; i < codeByte.Length; ++i) {
				codeByte [i] = (byte)(codeByte [i] ^ privKey);
				privKey += codeByte [i];
			}
			return codeByte;
		}

		/// <summary>
		/// Decrypts only data that starts with the header bytes; shorter or header-less input is
		/// returned unchanged, as the same array.
		/// </summary>
		public byte[] LuaDecrypt(byte[] codeByte)
		{
			byte[] headByte = System.Text.Encoding.Default.GetBytes(headStr);
			if (codeByte.Length < headByte.Length) {
				return codeByte;
			}
			for (int i = 0; i < headByte.Length; ++i) {
				if (headByte [i] != codeByte [i]) {
					return codeByte;
				}
			}

			byte[] keyByte = System.Text.Encoding.Default.GetBytes(keyStr);
			// The starting key byte is chosen from the full length including the header, so the
			// encrypting side must have done the same.
			byte privKey = keyByte [codeByte.Length % keyByte.Length]; 

			// Writes into a new array without the header, leaving the input untouched.
			byte[] destByte = new byte[codeByte.Length - headByte.Length]; 
			for (int i = headByte.Length; i < codeByte.Length; ++i) {
				destByte [i - headByte.Length] = (byte)(codeByte [i] ^ privKey);
				privKey += destByte [i - headByte.Length];
			}
			return destByte;
		}
		#endregion Launch
	}
}
