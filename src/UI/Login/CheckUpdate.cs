/*
 * Asks the server whether its content version differs from the stored "versionId" and, once the
 * player confirms, downloads every listed mod file before loading the login scene. CheckVersion
 * either goes straight to LoadDone or wires the confirm button to Downloading. Downloading builds
 * a queue of files whose paths stay inside the persistent data folder and runs DownLoadItem for
 * each in parallel. A coroutine meanwhile sums the per-file byte counters in _received every 0.1
 * seconds and switches to LoadDone once they reach _total. Each FileDownloader is handed this
 * component. The public ModifyDownloadedSize and UpdateFileLastUpdateVersion add to a file's
 * counter and record a file as current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Auxiliary.Attribute;
using Config.Json;
using DataBases;
using Logics;
using Logics.Auxiliary.TimeUtils;
using Newtonsoft.Json;
using Protocol.HTTP;
using UI.Common;
using UI.Login.Download;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UI.Login
{
    public class CheckUpdate : MonoBehaviour
    {
        public string CheckServerUrl;
        public GameObject CanvasPanel;
        public GameObject ConfirmPanel;
        public GameObject DownloadPanel;
        public Text DownLoadInfo;
        public Image DownLoadProcess;
        public GameObject UpdateCheckTxt;
        public GameObject MessageObj;
        [Range(2, 10)]
        public int DownloadTimeout;

        [FieldName("日志等级")]
        [SerializeField]
        private LogType _logLevel;
        
        [FieldName("上传日志")]
        [SerializeField]
        private bool _upLoadLogger;
        
        private const double _megabyte = 1.048576e+06; // 1048576
        private const double _kilobyte = 1024.0;

        /// <summary>
        /// _total is the summed size of every queued file, and _received holds one byte counter per
        /// queued file, indexed by UpdateItem.Index.
        /// </summary>
        private long _total;
        private long[] _received;

        private readonly YieldInstruction _waitTime = new WaitForSeconds(0.1f);

        /// <summary>
        /// Stays -1 unless the server reports a different version, and LoadDone only writes
        /// "versionId" when it is not -1.
        /// </summary>
        private int _newVersion;
        private StateType _state;
        private string _rootPath;

        /// <summary>
        /// Index is the item's position in the download queue and its slot in _received.
        /// </summary>
        public class UpdateItem
        {
            public int Index;
            public int FileSize;
            public string ModName;
            public string FileName;
        }

        private enum StateType
        {
            CheckVersion,
            Downloading,
            LoadDone,
        }

        // Start is called before the first frame update
        private void Start()
        {
            _newVersion = -1;
            _rootPath = Application.persistentDataPath;
            var logger = Logic.Instance.Logger;
            logger.filterLogType = _logLevel;
            logger.UpLoadUrl = CheckServerUrl;
            logger.UpLoadLogger = _upLoadLogger;
            ChangeState(StateType.CheckVersion);
        }

        private void ChangeState(StateType state)
        {
            switch (state)
            {
                case StateType.CheckVersion:
                    CanvasPanel.SetActive(true);
                    StartCoroutine(CheckVersion());
                    break;
                case StateType.Downloading:
                    UpdateCheckTxt.SetActive(false);
                    ConfirmPanel.SetActive(false);
                    DownloadPanel.SetActive(true);
                    break;
                case StateType.LoadDone:
                    LoadScene.Load(LoadScene.Login, true);
                    // The new version is recorded only when an update was actually offered, so
                    // skipping the check path never overwrites the stored id.
                    if (_newVersion != -1)
                    {
                        DataBase.UpdateKeyValueTable("versionId", $"{_newVersion}");
                    }
                    break;
            }

            // _state is set after the switch, so the progress coroutine sees LoadDone on its next
            // loop check and stops.
            _state = state;
        }

        private IEnumerator CheckVersion()
        {
            var keyValue = DataBase.GetKeyValueTable("versionId");
            // With no stored entry the request is sent with version 0.
            var version = 0;
            if (keyValue != null)
            {
                version = int.Parse(keyValue.Value);
            }

            var url = URL.VersionCheck(CheckServerUrl, version);
            using (var www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    ShowMessage("更新失败");
                    Logic.Instance.Logger.LogError("更新失败", this);
                }
                else
                {
                    var result = JsonConvert.DeserializeObject<UpdateInfo>(www.downloadHandler.text);
                    
                    // Any mismatch, higher or lower, offers an update; only an exact match skips
                    // downloading.
                    if (result.Version == version)
                    {
                        ChangeState(StateType.LoadDone);
                    }
                    else
                    {
                        _newVersion = result.Version;
                        ConfirmPanel.SetActive(true);
                        // The listener captures this response, so confirming downloads exactly the
                        // files it lists.
                        ConfirmPanel.GetComponentInChildren<Button>().onClick.AddListener(() => { Downloading(result); });
                    }
                }
            }
        }

        private void Downloading(UpdateInfo result)
        {
            ChangeState(StateType.Downloading);

            var index = 0;
            var queue = new List<UpdateItem>();
            for (var i = 0; i < result.Mods.Length; i++)
            {
                var mod = result.Mods[i];
                // A mod whose name would resolve outside the data folder is skipped with all its
                // files.
                if (!StaysInRoot(mod.Name))
                {
                    Logic.Instance.Logger.LogError($"更新文件路径无效:{mod.Name}", this);
                    continue;
                }
                
                Helper.CheckAssetModPath(mod.Name);
                for (var j = 0; j < mod.Files.Length; j++)
                {
                    var file = mod.Files[j];
                    // Files with an empty name or a path escaping the data folder are logged and
                    // left out of the queue.
                    if (string.IsNullOrEmpty(file.Name) || !StaysInRoot(Path.Combine(mod.Name, file.Name)))
                    {
                        Logic.Instance.Logger.LogError($"更新文件路径无效:{mod.Name}/{file.Name}", this);
                        continue;
                    }
                    queue.Add(new UpdateItem
                    {
                        Index = index,
                        FileSize = file.Size,
                        ModName = mod.Name,
                        FileName = file.Name,
                    });
                    _total += file.Size;
                    // index only advances for accepted files, so indices run densely from 0 to
                    // queue.Count - 1 and match the _received array.
                    index++;
                }
            }

            _received = new long[queue.Count];

            // StartCoroutine runs the first pass at once; with an empty queue, 0 >= 0 moves
            // straight to LoadDone.
            StartCoroutine(RefreshDownLoadInfo());
            
            // Parallel.ForEach calls DownLoadItem on pool threads and returns only after every
            // call has returned.
            Parallel.ForEach(queue,DownLoadItem);
        }

        private bool StaysInRoot(string relativePath)
        {
            // Empty and absolute paths are rejected outright.
            if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath)) return false;
            // The root gets exactly one trailing separator, so a sibling folder such as "data2"
            // cannot pass the prefix test for "data".
            var root = Path.GetFullPath(_rootPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves "..", so "mods/../../x" ends up outside the root and fails the
            // ordinal prefix check.
            var full = Path.GetFullPath(Path.Combine(root, relativePath));
            return full.StartsWith(root, StringComparison.Ordinal);
        }

        private void DownLoadItem(UpdateItem item)
        {
            var version = DataBase.GetFileLastUpdateVersion(item.FileName);
            // A file already recorded at the new version counts as fully received and is not
            // downloaded.
            if (version == _newVersion)
            {
                _received[item.Index] = item.FileSize;
                return;
            }
            
            var url = URL.Download(CheckServerUrl, _newVersion, item.ModName, item.FileName);
            var path = Helper.GetModAsset(_rootPath, item.ModName, item.FileName);
            
            var fileDownloader = new FileDownloader(url, path, item, this);
            fileDownloader.Run();
        }

        private IEnumerator RefreshDownLoadInfo()
        {
            while (_state != StateType.LoadDone)
            {
                var received = _received.Sum();
                DownLoadInfo.text = $"正在下载:{GetUnitShow(received)}/{GetUnitShow(_total)}";
                // The bar fills with the ratio of received to total bytes.
                DownLoadProcess.fillAmount = (float) received / _total;
                if (received >= _total)
                {
                    ChangeState(StateType.LoadDone);
                }
                yield return _waitTime;
            }
        }

        private string GetUnitShow(long size)
        {
            // The comparisons are strict: 1536 shows "1.5KB", 2621440 shows "2.50MB" and exactly
            // 1024 stays "1024B".
            if (size > _megabyte)
            {
                return $"{size / _megabyte:F2}MB";
            }
            if (size > _kilobyte)
            {
                return $"{size / _kilobyte:F1}KB";
            }

            return $"{size}B";
        }

        private void ShowMessage(string msg)
        {
            MessageObj.GetComponentInChildren<Text>().text = msg;
            MessageObj.SetActive(true);
            // The message hides itself when a UI timer of 1 fires.
            TimerWheel.AddUiTimer(1,()=> MessageObj.SetActive(false));
        }

        public void ModifyDownloadedSize(int index, long size)
        {
            // Adds size bytes to the counter of the queued file at index, which the progress
            // coroutine sums.
            _received[index] += size;
        }

        public void UpdateFileLastUpdateVersion(string fileName)
        {
            DataBase.UpdateFileLastUpdateVersion(fileName, _newVersion);
        }
    }
}
