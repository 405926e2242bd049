/*
 * Keeps locally stored resource files in step with a server version list. LoadDownLoadList fetches
 * the server list and the local list under mainPath, both made of name,version lines, and queues
 * entries whose versions differ; AddDownLoadFile can queue more by key. Load then downloads the
 * queue in order and retries stalled or failed files. After each successful file, DownLoadFile
 * writes or unzips it, updates the in-memory client list and rewrites the local list file.
 * LoadDownLoadList has to run first, because the other calls read the lists it fills and
 * SaveClientFile uses the m_fileName it sets.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 패치 메니져
/// </summary>
internal class PatchMgr : BiSingleton<PatchMgr>
{
	//------------------------------------------------------------
	private int m_currentFileIndex = 0;
	private float m_filerogress = 0f;
	/// <summary>
	/// Set to true only when the current file is handled as a zip.
	/// </summary>
	public bool isUnZip = false;
	/// <summary>
	/// When false, ParseringTXT marks no entry as a zip, so every file is written byte for byte.
	/// </summary>
	public bool enableUnZip = true;
	public string mainPath = string.Empty;
	public delegate void onDownLoadError();
	/// <summary>
	/// Invoked by OpenNetworkErrorPopup. Load resets it to null when it ends.
	/// </summary>
	public onDownLoadError m_onDownLoadError = null;
    private List<DownLoadData> m_serverResourceList = new List<DownLoadData>();
    private List<DownLoadData> m_clientResourceList = new List<DownLoadData>();
    private List<DownLoadData> m_downLoadList = new List<DownLoadData>();

    private string m_fileName = string.Empty;

    /// <summary>
    /// DownLoadFile sets this on an error or stall, and Load clears it after scheduling the retry.
    /// </summary>
    private bool m_isRepeat = false;
    private int m_repeatCount = 0;

    //------------------------------------------------------------
    private class DownLoadData
    {
        /// <summary>
        /// clientFileName is the relative path under mainPath. serverFileName is the same path with
        /// the version inserted as a folder before the file name.
        /// </summary>
        public string clientFileName;
        public string serverFileName;
        public int version;
        public bool isZipFile = false;

        /// <summary>
        /// Returns a separate object, so later changing version on a client-list entry leaves the
        /// server-list entry unchanged.
        /// </summary>
        public DownLoadData Clone()
        {
            DownLoadData data = new DownLoadData();

            data.clientFileName = this.clientFileName;
            data.serverFileName = this.serverFileName;
            data.version = this.version;
            data.isZipFile = this.isZipFile;
            
            return data;
        }
    }
    
    // 다운로드 해야할리스트 파일 개수.
    public int totalDownLoadFile
    {
        get { return m_downLoadList.Count; }
    }

    // 현재 파일 진행 카운터.
    public int currenDownLoadFile
    {
        get { return m_currentFileIndex; }
    }

    // 파일 진행률.
    public float currentFileProgress
    {
        get { return m_filerogress; }
    }
    
    /// <summary>
    /// 초기화
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Keeps the manager alive across scene loads.
        GameObject.DontDestroyOnLoad(gameObject);
    }
    
    /// <summary>
    /// 패치 로드
    /// </summary>
    public IEnumerator Load()
    {
        // The failure counter starts at zero on each Load call.
        m_repeatCount = 0;

        if(m_downLoadList.Count > 0)
        {
            for (int t_index = 0; t_index < m_downLoadList.Count; ++t_index )
			{
                m_currentFileIndex = t_index;

			    yield return StartCoroutine( DownLoadFile(m_downLoadList[t_index]) );

                // 다운로드 중 오류 처리.
                if (m_isRepeat == true)
                {
                    // Decrementing the index makes the loop's ++ land on the same file again.
                    t_index -= 1;
                    m_isRepeat = false;
                    // The first failure opens a delay popup. Each failure waits 3 seconds before
                    // retrying, and the sixth consecutive failure calls the error callback and
                    // leaves the loop.
                    m_repeatCount += 1;

                    // 잘못 될경우 복구. 재시도를 5번하고 못하면 포기
                    if (m_repeatCount == 1)
                    {
                        BiSingleton<UIMgr>.Instance.OpenDelayPopup(BiLocalization.Get(201331), 3.0f, true);
                    }

                    if(m_repeatCount > 5)
                    {
                        OpenNetworkErrorPopup();
                        break;
                    }

					yield return new WaitForSeconds(3);
                }
                else
                {
                    // Any success resets the counter, so the limit counts consecutive failures
                    // only.
                    m_repeatCount = 0;
                }
			}
        }

        // Whether the loop finished or gave up, the index is set to the total, and both the queue
        // and the callback are cleared.
        m_currentFileIndex = m_downLoadList.Count;
        m_downLoadList.Clear();
        m_onDownLoadError = null;

        yield break;
    }
    
    /// <summary>
    /// 다운로드 리스트 불러오기.
    /// </summary>
    public IEnumerator LoadDownLoadList(string fileName)
    {
        // All three lists are reset, and the list name is kept for SaveClientFile.
        m_serverResourceList.Clear();
        m_clientResourceList.Clear();
        m_downLoadList.Clear();
        m_fileName = fileName;

        StringBuilder serverPath = new StringBuilder();
        // The server list is read from root/PublishPath/name.txt.
        serverPath.AppendFormat("{0}/{1}/{2}.txt", DqGlobal.GetFtpPathRoot(), DqGlobal.PublishPath, m_fileName);

        WWW www = new WWW(serverPath.ToString());

        yield return www;

        // 서버버전 정보 불러오기
        if (www.error != null)
        {
            OpenNetworkErrorPopup();
            yield return null;
        }

        ParseringTXT(m_serverResourceList, www.text);
        www.Dispose();


        // 로컬버전 파일 불러오기
        StringBuilder clientPath = new StringBuilder();
        clientPath.AppendFormat("file://{0}/{1}.txt", mainPath, m_fileName);

        WWW clientWWW = new WWW(clientPath.ToString());
        yield return clientWWW;

        if (clientWWW.error == null)
        {
            ParseringTXT(m_clientResourceList, clientWWW.text);
        }

        clientWWW.Dispose();


        // 다운로드 리스트.
        for(int t_serInd = 0; t_serInd < m_serverResourceList.Count; ++t_serInd)
        {

            int client_version = GetFileVersion(m_clientResourceList, m_serverResourceList[t_serInd].clientFileName);

            // Any version difference counts, not just a newer one. Even so, only names containing
            // Table.unity3d or MapData.unity3d are queued here.
            if(client_version != m_serverResourceList[t_serInd].version)
            {
                if (!m_serverResourceList[t_serInd].clientFileName.Contains("Table.unity3d") && !m_serverResourceList[t_serInd].clientFileName.Contains("MapData.unity3d"))
                    continue;

                m_downLoadList.Add(m_serverResourceList[t_serInd].Clone());
            }
        }

        yield break;
    }

    /// <summary>
    /// 다운리스트 클리어
    /// </summary>
    public void ClearDownLoadList()
    {
        m_downLoadList.Clear();
    }

    /// <summary>
    /// 다운로드 파일 추가.
    /// </summary>
    public void AddDownLoadFile(string key)
    {
        // Unlike LoadDownLoadList, this queues a file only when the server version is strictly
        // higher, for example client 3 and server 5. A key absent from both lists has version 0 on
        // each side and is skipped.
        int client_version = GetFileVersion(m_clientResourceList, key);
        int server_version = GetFileVersion(m_serverResourceList, key);

        if(client_version < server_version)
        {
            DownLoadData downData = GetLoadData(m_serverResourceList, key);
            m_downLoadList.Add(downData.Clone());
        }
    }

	//------------------------------------------------------------
	private IEnumerator DownLoadFile(DownLoadData data)
	{
        StringBuilder downLoadPath = new StringBuilder();

        // Downloads always come from the Android folder under Data/Release.
        string platformName = "Android";
        downLoadPath.AppendFormat("{0}/Data/{1}/{2}/{3}", DqGlobal.GetFtpPathRoot(), "Release", platformName, data.serverFileName);
        
        using (WWW www = new WWW(downLoadPath.ToString()))
        {
            isUnZip = false;

            float time = 0;

            // The stall timer grows only while progress stays unchanged between frames. Five
            // seconds without change marks the file for a retry.
            while (!www.isDone && www.error == null)
            {
                if (m_filerogress == www.progress)
                {
                    time += Time.deltaTime;

                    // 파일이 다운로드가 안되면 타임아웃 처리해준다. 이유는 읽어들일때 멈춰버림.
                    if (time >= 5)
                    {
                        m_isRepeat = true;
                        break;
                    }
                }
                else
                {
                    time = 0;
                    m_filerogress = www.progress;
                }

                yield return null;
            }


            // 파일 다운로드에 실패하면 다운로드 처리를 중지.
            if (www.error != null || m_isRepeat == true)
            {
                m_isRepeat = true;
                yield break;
            }

            // Progress is forced to 1 once the body is complete.
            m_filerogress = 1.0f;


            // 파일 복사 혹은 분할.
            StringBuilder clientFullName = new StringBuilder();
            clientFullName.AppendFormat("{0}/{1}", mainPath, data.clientFileName);

            // 저장 경로가 메인 경로 밖이면 저장하지 않는다.
            if (!IsUnderMainPath(clientFullName.ToString()))
            {
                // This ends without writing, without updating the version list and without setting
                // m_isRepeat, so Load moves on to the next file.
                yield break;
            }

            // The target folder is created first. Zip files are extracted into that same folder.
            string clientPath = Path.GetDirectoryName(clientFullName.ToString());
            BiUtil.CreateFolder(clientPath);

            // zip 파일이 아니면.
            if (data.isZipFile == false)
            {
                // FileMode.Create replaces any existing file with the downloaded bytes.
                FileStream stream = File.Open(clientFullName.ToString(), FileMode.Create);
                stream.Write(www.bytes, 0, www.bytes.Length);
                stream.Flush();
                stream.Close();
            }
            else
            {
                isUnZip = true;
                yield return StartCoroutine(BiUtil.UnZipToFile(clientPath, www.bytes));
            }

            // 서버버전 정보.
            int server_version = GetFileVersion(m_serverResourceList, data.clientFileName);
            // 클라이언트 버전 정보.
            int client_verion = GetFileVersion(m_clientResourceList, data.clientFileName);

            // 리스트에 있으면.
            if (client_verion != 0)
            {
                // GetFileVersion returns 0 when no entry exists, which leads to the append branch.
                // An existing entry is updated in place to the server version.
                DownLoadData downData = GetLoadData(m_clientResourceList, data.clientFileName);
                downData.version = server_version;
            }
            else
            {
                // 리스트에 없으면 추가해준다.
                m_clientResourceList.Add(data.Clone());
            }

            // 리스트 저장.
            SaveClientFile();

            www.Dispose();
        }
	}

    /// <summary>
    /// 경로가 메인 경로 안에 있는지 확인.
    /// </summary>
    private bool IsUnderMainPath(string fullName)
    {
        // Both paths are normalized with GetFullPath, and the base ends in exactly one separator.
        // With mainPath /data/game, /data/game/a.bin is accepted but /data/gameX/a.bin is
        // rejected. An empty mainPath is treated as the root, and the comparison is
        // case-sensitive.
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(mainPath) ? "/" : mainPath);
        basePath = basePath.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        string target = Path.GetFullPath(fullName);
        return target.StartsWith(basePath, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// 파일이름으로 데이타를 가져옴.
    /// </summary>
    private DownLoadData GetLoadData(List<DownLoadData> dataList, string fileName)
    {
        for(int t_ind = 0; t_ind < dataList.Count; ++t_ind)
        {
            // Names match case-insensitively, and the first match wins.
            if (dataList[t_ind].clientFileName.ToLower() == fileName.ToLower())
                return dataList[t_ind];
        }

        return null;
    }

    /// <summary>
    /// 파일 버전정보.
    /// </summary>
    private int GetFileVersion(List<DownLoadData> dataList, string fileName)
    {
        DownLoadData data = GetLoadData(dataList, fileName);

        if (data == null)
            return 0;

        return data.version;
    }

    /// <summary>
    /// 버전 저장.
    /// </summary>
    private void SaveClientFile()
    {
        StringBuilder path = new StringBuilder();
        // The local list is rewritten in full after every file, in the same name,version form that
        // ParseringTXT reads.
        path.AppendFormat("{0}/{1}.txt", mainPath, m_fileName);
        
        StreamWriter sw = new StreamWriter(path.ToString());

        for(int t_resInd = 0; t_resInd < m_clientResourceList.Count; ++t_resInd)
        {
            StringBuilder arg = new StringBuilder();
            arg.AppendFormat("{0},{1}", m_clientResourceList[t_resInd].clientFileName, m_clientResourceList[t_resInd].version);
            sw.WriteLine(arg.ToString());
        }

        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// 네트워크 오류.
    /// </summary>
    private void OpenNetworkErrorPopup()
    {
        if (m_onDownLoadError != null)
            m_onDownLoadError();
    }
    
    /// <summary>
    /// txt 파일 파싱.
    /// </summary>
	private void ParseringTXT(List<DownLoadData> dataList, string text)
	{
        StringReader stream = new StringReader(text);
        
        while(true)
        {
            // Blank lines and lines that are exactly // are skipped.
            string temp = stream.ReadLine();
            
            if (temp == null)
                break;
            
            if (temp.Length == 0)
                continue;
            
            if (temp == "//")
                continue;
            
            
            // 파싱해준다.
            string[] split = temp.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            // RemoveEmptyEntries drops empty fields. int.Parse throws if the second field is not a
            // number.
            DownLoadData data = new DownLoadData();

            // The version is inserted as a folder before the file name, so Data/Table.unity3d,12
            // gives serverFileName Data/12/Table.unity3d.
            string[] serverSplit = split[0].Split(new char[] { '/' });
            StringBuilder serverFullName = new StringBuilder();
            
            for (int t_index = 0; t_index < serverSplit.Length - 1; ++t_index )
            {
                serverFullName.Append(serverSplit[t_index]);
                serverFullName.Append("/");
            }
            
            serverFullName.Append(split[1]);
            serverFullName.Append("/");
            serverFullName.Append(serverSplit[serverSplit.Length - 1]);
            
            data.serverFileName = serverFullName.ToString();

            data.clientFileName = split[0];
            data.version = int.Parse(split[1]);

            // zip파일인지 체크.
            string path = Path.GetExtension(split[0]);
            // The extension check ignores case, so .ZIP also counts as a zip.
            data.isZipFile = enableUnZip ? path.ToLower().CompareTo(".zip") == 0 : false;

            dataList.Add(data);
        }
	}
}
