/*
 * Downloads versioned data tables from a patch server, running one queued request at a time, and
 * records which versions are installed. RequestPatch loads the saved version map from PlayerPrefs
 * and queues the patch-info request. Update then drives the head of m_requestQueue each frame,
 * turning the parsed info into one file request per changed table and writing each file under
 * DataFilePath. Progress, failure and completion reach listeners through the static delegates.
 * When the queue empties with every counted file received, the new version map is saved, so later
 * runs skip tables already current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using MiniJSON;

public class PatchManager : SingletonMonoBehaviour<PatchManager>
{
    /// <summary>
    /// For the info request the counts are always 1 and 1; for files they are the total and the
    /// number received so far. progress is the current WWW progress.
    /// </summary>
    public delegate void OnRecvCallBack(States curState, int totalCount, int recvCount, float progress);
    public static OnRecvCallBack onRecvCallBack = null;

    public delegate void OnFailCallBack(string error);
    public static OnFailCallBack onFailCallBack = null;

    private class RequestInfo
    {
        public RequestType m_requestType;
        public WWW m_www;
        public string m_url;
        /// <summary>
        /// Set once a failure is reported, so onFailCallBack fires only once for a stuck request.
        /// </summary>
        public bool m_notifyError;
    }

    public enum RequestType
    {
        PatchInfo,
        PatchFile,
    }

    public enum States
    {
        RecvPatchInfo,
        RecvPatchFile,
        Complete,
    }

    private Queue<RequestInfo> m_requestQueue = new Queue<RequestInfo>();
    private int m_totalPatchFileCount = 0;       //패치 받아야할 파일 갯수
    private int m_recvPatchFileCount = 0;        //현재 받은 파일 갯수
    private IList m_tables = null;
    /// <summary>
    /// Table name to version from the last completed patch, or null when nothing is saved.
    /// </summary>
    private IDictionary m_savedInfoDic = null;
    private string m_saveKeyPrimary = "patch_save";
    /// <summary>
    /// Rebuilt by RequestPatch with the server environment appended, so each environment keeps its
    /// own map. ClearPatch clears whichever key was built last.
    /// </summary>
    private string m_saveKey = "patch_save";
    private string m_dataFilePath = null;

    [SerializeField]
    private string m_patchUrl = string.Empty;
    public string PatchUrl
    {
        get { return m_patchUrl; }
        set { m_patchUrl = value; }
    }


    public string DataFilePath
    {
        get { return m_dataFilePath; }
        set { m_dataFilePath = value; }
    }

    void Start()
    {
        // Any DataFilePath assigned before Start is overwritten here.
        m_dataFilePath = Application.persistentDataPath;
    }

    public void RequestPatch()
    {
        //저장해놓은 PatchInfo가 있으면 파싱.
        //저장해놓은 Patch정보랑 다를경우 패치파일 요청.
        m_saveKey = m_saveKeyPrimary + SingletonMonoBehaviour<GameServer>.Instance.ConnectedServerEnvironment.ToString();

        string json = PlayerPrefs.GetString(m_saveKey, string.Empty);
        // An empty saved string, as ClearPatch leaves it, gives a null map, so every table reads
        // as version 0.
        if (json != string.Empty)
        {
            m_savedInfoDic = Json.Deserialize(json) as IDictionary;
        }
        else
        {
            m_savedInfoDic = null;
        }

        //최신 버젼 확인
        RequestInfo info = new RequestInfo();
        info.m_requestType = RequestType.PatchInfo;
        info.m_url = m_patchUrl;
        // Only queued here; Update sends it on a later frame.
        m_requestQueue.Enqueue(info);
    }

    /// <summary>
    /// Runs when the info download finishes. Example: saved map item 3, server lists item 4 and
    /// skill 2. Item differs, and skill has no saved entry so it reads 0, so both are queued and
    /// the total is 2. The item URL is the patch URL followed by /4/item.
    /// </summary>
    void RequestPatchFiles(RequestInfo requestInfo)
    {
        string strTable = string.Empty;
        if (AppSettings.Instance.IsEncrypt == true)
        {
            // With encryption enabled in AppSettings, the body passes through AES.Decode with the
            // configured IV and key before JSON parsing.
            strTable = AES.Decode(requestInfo.m_www.text, AppSettings.Instance.CryptoIV, AppSettings.Instance.CryptoKey);
        }
        else
        {
            strTable = requestInfo.m_www.text;
        }
        IDictionary dic = Json.Deserialize(strTable) as IDictionary;

        m_tables = (IList)dic["tables"];
        int totalCount = 0;
        for (int index = 0; index < m_tables.Count; index++)
        {
            IDictionary info = (IDictionary)m_tables[index];

            string name = (string)info["table_name"];
            long saveVersion = GetSavedVersion(name);
            // MiniJSON yields long for JSON integers, hence the long casts here and in
            // GetSavedVersion.
            long curVersion = (long)info["version"];
            if (curVersion != saveVersion)
            {
                string url = m_patchUrl + "/" + curVersion + "/" + name;
                //패치 파일 목록 큐에 
                RequestInfo dreqinfo = new RequestInfo();
                dreqinfo.m_requestType = RequestType.PatchFile;
                dreqinfo.m_url = url;
                m_requestQueue.Enqueue(dreqinfo);
                totalCount++;
            }
        }

        m_totalPatchFileCount = totalCount;
        // Restarted so the completion check in Update counts this run's files only.
        m_recvPatchFileCount = 0;
    }

    void SavePatchFile(RequestInfo requestInfo)
    {
        // The file name is the last URL segment, so a request ending in /4/item is written as
        // item, replacing any older copy.
        string name = Path.GetFileName(requestInfo.m_url);

        File.WriteAllText(m_dataFilePath + "/" + name, requestInfo.m_www.text);
    }

    /// <summary>
    /// Records every table in the latest info, including the ones that were not downloaded.
    /// </summary>
    void SavePatchInfo()
    {
        if (m_tables == null)
        {
            return;
        }

        Dictionary<string, long> dic = new Dictionary<string, long>();
        for (int index = 0; index < m_tables.Count; index++)
        {
            IDictionary info = (IDictionary)m_tables[index];

            string name = (string)info["table_name"];
            long curVersion = (long)info["version"];
            dic.Add(name, curVersion);
        }

        string json = Json.Serialize(dic);
        PlayerPrefs.SetString(m_saveKey, json);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Handles only the head of the queue, one step per frame: create the request, wait while
    /// reporting progress, stop on error, or process the result and dequeue it.
    /// </summary>
    void Update()
    {
        if (m_requestQueue.Count > 0)
        {
            RequestInfo requestInfo = m_requestQueue.Peek();
            if (requestInfo != null)
            {
                if (requestInfo.m_notifyError == true)
                {
                    // A reported failure keeps the request at the head, so the whole queue halts
                    // until ClearPatch empties it.
                    return;
                }

                //데이타 로드
                if (requestInfo.m_www == null)
                {
                    // The random query value makes each request URL distinct, for example ending
                    // in ?t=0.52.
                    requestInfo.m_www = new WWW(requestInfo.m_url + "?t=" + Random.value.ToString());
                    return;
                }

                //끝났나 확인한다.                
                if (requestInfo.m_www.isDone == false)
                {
                    if (requestInfo.m_requestType == RequestType.PatchInfo)
                    {
                        if (onRecvCallBack != null)
                        {
                            onRecvCallBack(States.RecvPatchInfo, 1, 1, requestInfo.m_www.progress);
                        }
                    }
                    else if (requestInfo.m_requestType == RequestType.PatchFile)
                    {
                        if (onRecvCallBack != null)
                        {
                            onRecvCallBack(States.RecvPatchFile, m_totalPatchFileCount, m_recvPatchFileCount, requestInfo.m_www.progress);
                        }
                    }
                    return;
                }
                // The failing request is not dequeued. Without onFailCallBack the error goes
                // unreported, but the queue still halts.
                if (string.IsNullOrEmpty(requestInfo.m_www.error) == false)
                {
                    //가끔 404 파일을 못찾을 경우 : 강제종료후 패치요청시
                    if (onFailCallBack != null)
                    {
                        string name = Path.GetFileName(requestInfo.m_url);
                        onFailCallBack(requestInfo.m_www.error + " " + name);
                        requestInfo.m_notifyError = true;
                    }
                    return;
                }

                //파일 저장 이후 처리
                if (requestInfo.m_requestType == RequestType.PatchInfo)
                {
                    // Parsing enqueues the file requests behind this one.
                    RequestPatchFiles(requestInfo);
                    if (onRecvCallBack != null)
                    {
                        onRecvCallBack(States.RecvPatchInfo, 1, 1, requestInfo.m_www.progress);
                    }
                }
                else if (requestInfo.m_requestType == RequestType.PatchFile)
                {
                    SavePatchFile(requestInfo);

                    m_recvPatchFileCount++;
                    if (onRecvCallBack != null)
                    {
                        onRecvCallBack(States.RecvPatchFile, m_totalPatchFileCount, m_recvPatchFileCount, requestInfo.m_www.progress);
                    }
                }

                //큐에서 제거
                m_requestQueue.Dequeue();

                //받아야할 파일 갯수 카운트가 완료되면 저장작업 수행
                if (m_requestQueue.Count == 0)
                {
                    // With no changed tables this is reached right after the info request, with
                    // both counts 0, so completion is still reached.
                    if (m_totalPatchFileCount == m_recvPatchFileCount)
                    {
                        if (onRecvCallBack != null)
                        {
                            SavePatchInfo();
                            onRecvCallBack(States.Complete, m_totalPatchFileCount, m_recvPatchFileCount, requestInfo.m_www.progress);
                        }
                    }
                }
            }
        }
    }

    //로컬(PlayerPrefs)에 저장된 버젼이 있는지 검사
    long GetSavedVersion(string key)
    {
        // A missing map or a missing key both give 0, so any table whose server version is
        // non-zero is downloaded.
        if (m_savedInfoDic != null)
        {
            if (m_savedInfoDic.Contains(key))
            {
                return (long)m_savedInfoDic[key];
            }
        }
        return 0;
    }

    /// <summary>
    /// Drops queued and in-progress requests and blanks the saved map, so the next RequestPatch
    /// treats every table as unsaved.
    /// </summary>
    public void ClearPatch()
    {
        m_requestQueue.Clear();

        PlayerPrefs.SetString(m_saveKey, string.Empty);
        PlayerPrefs.Save();
    }
}
