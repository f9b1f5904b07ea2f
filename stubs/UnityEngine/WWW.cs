/*
 * Stand-in for the Unity engine's WWW download: http(s) through a real HTTP client, file:// URLs
 * and plain paths from disk (the query dropped). It runs in the background and is done when the
 * fetch ends; on failure error is set and text and bytes are empty.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly Task<byte[]> m_Fetch;

        public WWW(string url)
        {
            m_Fetch = Task.Run(() => Fetch(url));
        }

        static byte[] Fetch(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                return s_Client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            string path = url.Split('?')[0];
            if (path.StartsWith("file://"))
            {
                path = Uri.UnescapeDataString(path.Substring("file://".Length));
            }
            return File.ReadAllBytes(path);
        }

        public bool isDone
        {
            get { return m_Fetch.IsCompleted; }
        }

        public float progress
        {
            get { return isDone ? 1 : 0; }
        }

        public string error
        {
            get { return m_Fetch.IsFaulted ? m_Fetch.Exception.GetBaseException().Message : null; }
        }

        public byte[] bytes
        {
            get { return m_Fetch.IsCompletedSuccessfully ? m_Fetch.Result : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public AssetBundle assetBundle
        {
            get { return AssetBundle.LoadFromMemory(bytes); }
        }
    }
}
