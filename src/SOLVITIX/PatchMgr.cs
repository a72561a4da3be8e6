/*
 * Drives a patch in three steps that the caller runs in order. VersionCheck downloads a remote
 * check list, compares each listed size with the local file's size and saves the mismatches as a
 * local download list. StartDownload fetches those entries through FileDownloader, at most ten at
 * a time. StartUnzipFile then rereads the saved list and extracts every fully downloaded .zip into
 * the local folder. mUpdateList and mProgress are shared across the steps, and the pending
 * callbacks are kept so that pausing the app can cancel work and report failure.
 */
using System;
using System.IO;
using System.Security.Policy;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace SOLVITIX
{
    public class PatchMgr : MonoBehaviour
    {
        public static string URL = "https://files.example/patch/";

        const string CHECK_LIST_FILE = "check_list.csv";
        const string DOWNLOAD_LIST_FILE = "download_list.csv";

        /// <summary>
        /// Download starts this many transfers, one per frame. Each success starts the next entry
        /// that has not been started, so at most ten files download at once.
        /// </summary>
        const int ONE_TIME_FILE_CNT = 10;

        static PatchMgr mInst = null;
        public static PatchMgr Instance
        {
            get
            {
                if (mInst == null)
                {
                    GameObject obj = new GameObject("PatchMgr");
                    mInst = obj.AddComponent<PatchMgr>();
                }

                return mInst;
            }
        }
        bool mIsDownloadListOK = false;

        /// <summary>
        /// state is 0 for not started, 1 while in progress and 2 once done. Because this is a
        /// struct, a list entry is changed by copying it out, editing the copy and writing it back.
        /// </summary>
        public struct File
        {
            public int state;
            public string file;
            public int size;
        }
        List<File> mUpdateList = new List<File>();

        // donwload
        public struct DownloadProgress
        {
            public long currSize;
            public long downloadSize;
            public long totalSize;
        }

        DownloadProgress mProgress = new DownloadProgress();

        /// <summary>
        /// Latest received byte count per file name, summed into currSize on each progress report.
        /// </summary>
        Dictionary<string, long> mDownloadedSize = new Dictionary<string, long>();

        int mCompleteCnt = 0;
        /// <summary>
        /// Non-null while a version check or download is in flight; OnApplicationPause uses this to
        /// report failure.
        /// </summary>
        Action<int, long, long> mOnVersionCheck = null;
        Action<bool> mOnDownloaded = null;

        void Awake()
        {
            mInst = this;
        }

        void OnDestroy()
        {
            mInst = null;

            mUpdateList.Clear();
            mDownloadedSize.Clear();

            mOnVersionCheck = null;
            mOnDownloaded = null;
        }

        /// <summary>
        /// On pause, every coroutine here is stopped, and any pending step is cancelled and told
        /// that it failed, so that step has to be started again.
        /// </summary>
        void OnApplicationPause(bool _pauseStatus)
        {
            if (_pauseStatus)
            {
                StopAllCoroutines();

                if (mOnVersionCheck != null)
                {
                    FileDownloader.Instance.Cancel();
                    mOnVersionCheck(-1, 0, 0);
                }

                if (mOnDownloaded != null)
                {
                    // 실패하고 다시 시작

                    // cancel download
                    FileDownloader.Instance.Cancel();

                    mOnDownloaded(false);
                }
            }
        }

        /// <summary>
        /// Calls _onComplete with (-1, 0, 0) on failure. Otherwise it passes the number of files to
        /// fetch, their byte total and the byte total of the whole list. Example: a.zip listed at
        /// 100 and b.dat at 50, with local sizes 100 and 40, gives (1, 50, 150). Any size mismatch,
        /// larger or smaller, queues the file.
        /// </summary>
        public void VersionCheck(Action<int, long, long> _onComplete)
        {
            mOnVersionCheck = _onComplete;

            StopAllCoroutines();
            StartCoroutine(FileDownloader.Instance.DownloadFile(URL + CHECK_LIST_FILE, CHECK_LIST_FILE, null,
                delegate (bool _success)
                {
                    mOnVersionCheck = null;
                    if (!_success)
                    {
                        _onComplete(-1, 0, 0);
                        return;
                    }

                    mUpdateList.Clear();
                    mProgress.downloadSize = 0;
                    mProgress.totalSize = 0;
                    // The header row is written first so UnzipFile can read the saved list back
                    // through CSVReader.MakeList with the same columns.
                    string strList = "file,size";

                    foreach (File info in CSVReader.MakeList<File>(xFile.ReadLocal(CHECK_LIST_FILE)))
                    {
                        mProgress.totalSize += info.size;
                        if (xFile.GetFileSize(xFile.LOCAL_PATH_ + info.file) != info.size)
                        {
                            mUpdateList.Add(info);
                            mProgress.downloadSize += info.size;
                            strList += "\n" + info.file + "," + info.size;
                        }
                    }
                    xFile.WriteLocal(DOWNLOAD_LIST_FILE, strList);
                    mIsDownloadListOK = true;

                    _onComplete(mUpdateList.Count, mProgress.downloadSize, mProgress.totalSize);
                }));
        }

        /// <summary>
        /// Relies on mUpdateList having been filled by VersionCheck, and resets the per-run
        /// counters before any transfer starts.
        /// </summary>
        public void StartDownload(Action<DownloadProgress> _onProgress, Action<bool> _onComplete)
        {
            mCompleteCnt = 0;
            mDownloadedSize.Clear();
            mOnDownloaded = _onComplete;

            StopAllCoroutines();
            StartCoroutine(Download(_onProgress, _onComplete));
        }

        /// <summary>
        /// Starts one entry only if it exists and has not been started. Its progress handler sums
        /// every file's latest count; for example, 30 and 20 bytes give currSize 50. A failure,
        /// unless a cancel is already under way, cancels all transfers and reports false. Because
        /// Cancel sets CANCEL, later failures from the aborted clients report nothing more. Each
        /// success increments mCompleteCnt and finishes with true once it reaches the list size;
        /// otherwise it marks this entry done and starts the first entry not yet started.
        /// </summary>
        void FileDownload(int _idx, Action<DownloadProgress> _onProgress, Action<bool> _onComplete)
        {
            if (_idx >= mUpdateList.Count)
            {
                return;
            }

            if (mUpdateList[_idx].state > 0)
            {
                return;
            }

            File info = mUpdateList[_idx];
            info.state = 1;
            mUpdateList[_idx] = info;

            string strFileName = mUpdateList[_idx].file;
            string url = URL + strFileName;

            StartCoroutine(FileDownloader.Instance.DownloadFile(url, strFileName,
                delegate (string _file, long _progress)
                {
                    if (mDownloadedSize.ContainsKey(_file))
                    {
                        mDownloadedSize[_file] = _progress;
                    }
                    else
                    {
                        mDownloadedSize.Add(_file, _progress);
                    }

                    mProgress.currSize = 0;

                    foreach (string key in mDownloadedSize.Keys)
                    {
                        mProgress.currSize += mDownloadedSize[key];
                    }

                    _onProgress(mProgress);
                },
                delegate (bool _success)
                {
                    if (!_success)
                    {
                        if (!FileDownloader.CANCEL)
                        {
                            //실행 중지 될때도 Callback이 진행 됨으로 별도의 처리가 필요합니다.
                            FileDownloader.Instance.Cancel();

                            //다운로드 실패 처리
                            mOnDownloaded = null;
                            _onComplete(false);
                            StopAllCoroutines();
                        }
                    }
                    else
                    {
                        mCompleteCnt++;

                        // complete
                        if (mCompleteCnt >= mUpdateList.Count)
                        {
                            mDownloadedSize.Clear();
                            mUpdateList.Clear();
                            mOnDownloaded = null;
                            _onComplete(true);
                        }
                        else
                        {
                            // The list can be cleared while a transfer runs, so the index is
                            // checked again before writing to it.
                            if (_idx >= mUpdateList.Count)
                            {
                                return;
                            }

                            info.state = 2;
                            mUpdateList[_idx] = info;

                            for (int i = 0; i < mUpdateList.Count; i++)
                            {
                                if (mUpdateList[i].state <= 0) // not started = 0
                                {
                                    FileDownload(i, _onProgress, _onComplete);
                                    break;
                                }
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// Init clears CANCEL and any old clients first; indices past the end of mUpdateList return
        /// at once inside FileDownload.
        /// </summary>
        IEnumerator Download(Action<DownloadProgress> _onProgress, Action<bool> _onComplete)
        {
            FileDownloader.Instance.Init();

            for (int i = 0; i < ONE_TIME_FILE_CNT; i++)
            {
                yield return null;

                FileDownload(i, _onProgress, _onComplete);
            }
        }

        public void StartUnzipFile(Action _onStart, Action<DownloadProgress> _onProgress, Action<bool> _onComplete)
        {
            StartCoroutine(UnzipFile(_onStart, _onProgress, _onComplete));
        }

        /// <summary>
        /// Keeps entries whose name contains .zip anywhere, not only at the end, and whose local
        /// size equals the listed size. If there are none, it reports true without calling
        /// _onStart. The progress fields are zeroed so they can count archives instead of bytes.
        /// </summary>
        IEnumerator UnzipFile(Action _onStart, Action<DownloadProgress> _onProgress, Action<bool> _onComplete)
        {
            yield return null;

            mCompleteCnt = 0;

            mProgress.downloadSize = 0;
            mProgress.totalSize = 0;
            mProgress.currSize = 0;

            string strList = xFile.ReadLocal(DOWNLOAD_LIST_FILE);

            List<File> download_list = CSVReader.MakeList<File>(strList);
            List<File> unzip_list = new List<File>();

            for (int i = 0; i < download_list.Count; i++)
            {
                string filename = download_list[i].file;
                if (filename.LastIndexOf(".zip") >= 0)
                {
                    long filesize = xFile.GetFileSize(xFile.LOCAL_PATH_ + filename);
                    if (filesize == download_list[i].size)
                    {
                        File info = download_list[i];
                        info.state = 0;

                        unzip_list.Add(info);
                    }
                }
            }
            download_list.Clear();

            if (unzip_list.Count <= 0)
            {
                unzip_list.Clear();
                _onComplete(true);
                //다운로드 받은 파일이 없습니다.
                yield break;
            }

            _onStart();
            _onProgress(mProgress);
            Unzip(unzip_list, 0, _onProgress, _onComplete);

        }

        /// <summary>
        /// Extracts the archives one after another by recursion within the same frame, overwriting
        /// existing files. Each success reports progress as done/total, e.g. 1/3, 2/3, 3/3,
        /// followed by true. An exception reports false and leaves the remaining archives
        /// untouched.
        /// </summary>
        void Unzip(List<File> _list, int _idx, Action<DownloadProgress> _onProgress, Action<bool> _onComplete)
        {
            if (_idx >= _list.Count)
            {
                return;
            }

            if (_list[_idx].state > 0)
            {
                return;
            }

            File info = _list[_idx];
            info.state = 1;
            _list[_idx] = info;

            try
            {
                System.IO.Compression.ZipFile.ExtractToDirectory(xFile.LOCAL_PATH_ + info.file, xFile.LOCAL_PATH, true);
            }
            catch (Exception)
            {
                _onComplete(false);
                return;
            }

            mCompleteCnt++;
            mProgress.currSize = mCompleteCnt;
            mProgress.totalSize = _list.Count;
            _onProgress(mProgress);

            if (mCompleteCnt >= _list.Count)
                _onComplete(true);
            else
                Unzip(_list, _idx + 1, _onProgress, _onComplete);
        }
    }
}
