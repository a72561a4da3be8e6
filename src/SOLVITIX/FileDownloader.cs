/*
 * Runs file downloads as coroutines on one shared component and keeps each in-flight MyWebClient
 * in a static list so they can all be cancelled together. DownloadFile registers a client, starts
 * its polling coroutine here and unregisters it when it finishes. Cancel aborts every registered
 * client and sets the static CANCEL flag, which stays true until Init clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;

using UnityEngine;

using Debug = UnityEngine.Debug;

namespace SOLVITIX
{
    public class FileDownloader : MonoBehaviour
    {
        static FileDownloader mInst = null;
        /// <summary>
        /// Creates a GameObject with this component on first access; Awake also stores the
        /// instance, so a component added to a scene registers itself.
        /// </summary>
        public static FileDownloader Instance
        {
            get
            {
                if (mInst == null)
                {
                    GameObject obj = new GameObject("FileDownloader");
                    mInst = obj.AddComponent<FileDownloader>();
                }

                return mInst;
            }
        }

        public static bool CANCEL { set; get; }
        private static List<MyWebClient> mWebClients = new List<MyWebClient>();

        void Awake()
        {
            mInst = this;

            // Replaces the process-wide ServicePointManager callback so HTTPS certificates are
            // accepted only when no policy errors were reported.
            ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };
        }

        void OnDestroy()
        {
            mInst = null;
            mWebClients.Clear();
        }

        public void Init()
        {
            CANCEL = false;

            // Clear MyWebClient
            for (int i = 0; i < mWebClients.Count; i++)
            {
                if (mWebClients[i] != null)
                {
                    mWebClients[i].Cancel();
                }

                mWebClients[i] = null;
            }
            mWebClients.Clear();
        }

        public void Cancel()
        {
            CANCEL = true;

            // Clear MyWebClient
            for (int i = 0; i < mWebClients.Count; i++)
            {
                if (mWebClients[i] != null)
                {
                    mWebClients[i].Cancel();
                }

                mWebClients[i] = null;
            }
            mWebClients.Clear();

            // StopAllCoroutines ends the polling loops that DownloadFile started on this
            // component, so they stop waiting for their clients.
            StopAllCoroutines();
        }

        public IEnumerator DownloadFile(string _url, string _filename, Action<string, long> _onProgress, Action<bool> _onComplete)
        {
            MyWebClient client = new MyWebClient();
            mWebClients.Add(client);
            yield return StartCoroutine(client.StartDownloadFile(_url, _filename, _onProgress,
                delegate (bool _ret)
                {
                    mWebClients.Remove(client);
                    if (_onComplete != null)
                        _onComplete(_ret);
                }));
        }
    }
}
