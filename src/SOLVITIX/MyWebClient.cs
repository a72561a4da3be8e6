/*
 * Wraps WebClient's event-based async file download in a Unity coroutine. The event handlers
 * record received bytes, an error text and a done flag. StartDownloadFile polls those fields every
 * 0.1 seconds, forwards the byte count to the progress callback, and once done disposes the client
 * and reports true only if no error text was recorded. The client is disposed after its first
 * download completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

namespace SOLVITIX
{
    public class MyWebClient : WebClient
    {
        /// <summary>
        /// -1 is Timeout.Infinite, so requests built in GetWebRequest never time out.
        /// </summary>
        int mTimeout;
        long mTotalByte = 0;
        string mStrError = string.Empty;

        bool mIsDone = false;

        public MyWebClient()
        {
            mTimeout = -1;
            // Sets the same process-wide certificate callback as FileDownloader.Awake, so each new
            // client installs it again.
            ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };

            this.DownloadProgressChanged += this.OnDownloadProgressChanged;
            this.DownloadFileCompleted += this.OnDownloadFileCompleted;
        }

        protected override WebRequest GetWebRequest(Uri _address)
        {
            WebRequest webRequest = base.GetWebRequest(_address);
            webRequest.Timeout = mTimeout;
            return webRequest;
        }

        public void Cancel()
        {
            base.CancelAsync();
        }

        public IEnumerator StartDownloadFile(string _url, string _filename, Action<string, long> _onProgress, Action<bool> _onComplete)
        {
            mTotalByte = 0;
            mStrError = string.Empty;

            mIsDone = false;

            // The target directory must exist before DownloadFileAsync writes to LOCAL_PATH_ plus
            // the file name.
            xFile.CheckDirLocal(_filename);

            base.DownloadFileAsync(new Uri(_url), xFile.LOCAL_PATH_ + _filename);

            // Progress is reported only on these 0.1 s polls, and one last report can follow
            // completion before the loop exits.
            while (!mIsDone)
            {
                yield return new WaitForSeconds(0.1f);

                if (_onProgress != null)
                    _onProgress(_filename, mTotalByte);
            }

            base.Dispose();

            if (!string.IsNullOrEmpty(mStrError))
            {
                if (_onComplete != null)
                    _onComplete(false);
            }
            else
            {
                if (_onComplete != null)
                    _onComplete(true);
            }
        }

        void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Runs on the main thread between frames; the coroutine reads the value on its next poll.
            mTotalByte = e.BytesReceived;
        }

        void OnDownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            mIsDone = true;

            // A call to Cancel arrives here as e.Cancelled, which makes the coroutine report
            // false.
            if (e.Cancelled)
            {
                mStrError = "cancelled";
                return;
            }

            if (e.Error != null)
            {
                if (!string.IsNullOrEmpty(e.Error.Message))
                {
                    mStrError = e.Error.Message;
                    return;
                }
            }
        }
    }
}
