/*
 * Gathers what a scene change needs, then loads it in one coroutine. Callers Reset, register the
 * scene, players, pets and loose objects with the Add methods, then run Load while polling isDone
 * and progress. Load works through fixed stages (scenes, players with their parts, pets, enemies,
 * templates), takes prefabs from Resources under "Data/", and at the end unloads every cached
 * AssetBundle. Spawned instances are kept in m_EntityList under the uid the Add method returned,
 * for GetEntity. LoadResource and LoadResourceDirectAB serve later requests from a cache that
 * survives Reset and one that does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using UnityEngine;
class LoadingMgr : BiSingleton<LoadingMgr>
{
    //////////////////////////////////////////////////////////////////////////
    // Property
    float   m_Progress;
    /// <summary>
    /// Set false at the start of Load and true only after its last stage, so it reads false while a
    /// load is running.
    /// </summary>
    bool    m_IsDone;
    /// <summary>
    /// Counts the stages finished in the current Load; each scene, spawned player, pet or enemy
    /// stage, and cached template adds one.
    /// </summary>
    int     m_CurrnetPatchCount;

    //////////////////////////////////////////////////////////////////////////
    // List
    List<string>                            m_DownLoadABList    = new List<string>();   // GZ의 서버 경로, 현재. Loading할 목록을 담고있는 리스트.

    List<string>                            m_LoadingABList     = new List<string>();   // Loading할 목록을 담고있는 리스트.

    /// <summary>
    /// Keyed by the uid that AddPet returns; the value is the Resources path below Data/.
    /// </summary>
    Dictionary<int, string>                 m_LoadingPetList    = new Dictionary<int, string>();
    /// <summary>
    /// Keyed by the uid that AddPlayer returns; AddPart stores that player's part ids under the
    /// same uid.
    /// </summary>
    Dictionary<int, string>                 m_LoadingPlayerList = new Dictionary<int, string>();
    List<string>                            m_LoadingSceneList  = new List<string>();
    Dictionary<int, string>                 m_LoadingEnemyList  = new Dictionary<int, string>();
    
    List<string>                            m_LoadOBJList       = new List<string>();       // Loading하고 저장할 목록.
    Dictionary<int, GameObject>             m_EntityList        = new Dictionary<int, GameObject>();
    Dictionary<string, List<GameObject>>    m_EnemyList         = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Holds one item id per part slot for each entity uid, in slot order; -1 marks a slot whose
    /// item was not found in itemlist.
    /// </summary>
    Dictionary<int, List<int>>              m_PartsList         = new Dictionary<int, List<int>>();
    /// <summary>
    /// Survives Reset, and may hold a null value for a player path whose prefab was missing,
    /// because Load adds the key before checking it.
    /// </summary>
    Dictionary<string, GameObject>          m_SaveOBJList       = new Dictionary<string, GameObject>(); // Loading한 GameObject를 저장 하기 위한 목록.
    Dictionary<string, GameObject>          m_CurrentSceneSaveOBJList = new Dictionary<string, GameObject>(); // 지역변경시 SaveObj를 초기화 해줌.
    
    //////////////////////////////////////////////////////////////////////////

    int         m_ErrorCode = -1;   // loder Errorcode 
    const int   VERSION = 1;        // 일단 하드코딩. 추천하진않음.

    /// <summary>
    /// Example: one scene, two players and one object give a maximum of 4; after the scene and the
    /// first player, progress is 2/4 = 0.5.
    /// </summary>
    public float progress { get { return (float)m_CurrnetPatchCount / GetLoadMaxCount(); } }   // (float)마춰주니 제데로 나옴.
    public bool isDone { get { return m_IsDone; } }                 // 완료여부
    public int errorCode { get { return m_ErrorCode; } }            // 로더 오류.

    // 초기화 펑션 // 이거가 생성자 역활을 함.
    public override void Init()
    {
        // Keeps the manager alive across the scene loads that Load itself starts.
        DontDestroyOnLoad(gameObject);
        base.Init();
    }

    // 생성된건 리셋 시키지만 마지막으로 생성됐던 리스트는 남겨둠.
    public void Reset()
    {
        // m_SaveOBJList and m_EntityList are left intact, so templates and entities from the last
        // Load stay reachable until the next Load clears m_EntityList.
        m_CurrentSceneSaveOBJList.Clear();
        m_LoadingPetList.Clear();
        m_PartsList.Clear();
        m_LoadingEnemyList.Clear();
        m_LoadingSceneList.Clear();
        m_LoadingPlayerList.Clear();
        m_DownLoadABList.Clear();
        m_LoadingABList.Clear();
        m_LoadOBJList.Clear();
        m_ErrorCode = -1;
    }

    public void AddScene()
    {
        // The path is "Scene/" plus the current scene; Load later keeps only the text after the
        // last slash as the level name.
        string pathFile = new StringBuilder().AppendFormat("Scene/{0}", gamemanager.Instance.currentscene).ToString();
        m_DownLoadABList.Add(pathFile);
        m_LoadingABList.Add(pathFile);
        if (m_LoadingSceneList.Contains(pathFile) == false)
        {
            m_LoadingSceneList.Add(pathFile);
        }
    }

    int GetLoadMaxCount()
    {
        // Only these five collections count toward progress; part meshes and m_LoadingABList do
        // not.
        return  m_LoadingPetList.Count + m_LoadingEnemyList.Count + m_LoadingSceneList.Count + m_LoadOBJList.Count + m_LoadingPlayerList.Count;
    }

    public void AddGameOBJ(string name)        
    {
        if (m_LoadingABList.Contains(name) == false)
        {
            m_LoadingABList.Add(name);            
        }
        if (m_LoadOBJList.Contains(name) == false)
        {
            m_LoadOBJList.Add(name);
        }
    }

    public int AddPlayer(gamemanager.Job_Type job, string addString, int[] custom)
    {
        string playerPath = new StringBuilder().AppendFormat("Pc/{0}{1}", gamemanager.Instance.jobname[(int)job], addString).ToString();

        if (m_LoadingABList.Contains(playerPath) == false)
        {
            m_LoadingABList.Add(playerPath);
        }

        // Uids start at 10000 and follow the count, so the third player added since Reset gets
        // 10002.
        int uid = 10000 + m_LoadingPlayerList.Count;

        m_LoadingPlayerList.Add(uid, playerPath);
        AddPart(uid, (int)job, custom);
        return uid;
    }

    public int AddPet(int code)        
    {
        PetData data = DataLoader.m_PetDataList.GetData(code);
        if (data == null)
        {
            // -1 means the pet code has no table entry, and nothing was queued.
            return -1;
        }

        string Path = new StringBuilder().AppendFormat("Pet/P_{0}", data.EngName).ToString();

        if (m_LoadingABList.Contains(Path) == false)
        {
            m_LoadingABList.Add(Path);            
        }

        // Pet uids start at 20000 in the same way, which keeps them apart from player uids while
        // fewer than 10000 players are added.
        int uid = 20000 + m_LoadingPetList.Count;

        m_LoadingPetList.Add(uid, Path);
        
        return uid;
    }

    public void AddPart(int entityID, int job,int[] parts)        
    {
        // No parts means no entry in m_PartsList, so Load equips nothing for that entity.
        if (parts == null || parts.Length == 0)
        {
            return;
        }

        List<int>  temp = null;
        if(m_PartsList.TryGetValue(entityID, out temp) == false)
        {
            temp = new List<int>();
            m_PartsList.Add(entityID, temp);
        }
        // An existing list for the same entity is reused and emptied, so a repeated call replaces
        // its parts.
        temp.Clear();
        
        for (int i = 0; i < parts.Length; ++i)
        {
            Item item = null; 
           
            if (parts[i] == 0)
            {
                // A 0 slot is overwritten in the caller's array with the job's default from a
                // table of 8 slots per job, starting at job 1; for example, job 2, slot 3 reads
                // index 3 + 8 = 11.
                parts[i] = gamemanager.Instance.m_defaultcustomlists[i + (job - 1) * 8];
            }
            
            if (gamemanager.Instance.itemlist.ContainsKey(parts[i]) == true)
            {
                item = gamemanager.Instance.itemlist[parts[i]];
            }
            if (item == null)
            {
                // -1 keeps the slot's position, so later slots still line up with their Item.Parts
                // index.
                temp.Add(-1);
                continue;
            }
            string filePath = new StringBuilder().AppendFormat("Model/{0}/{1}", gamemanager.Instance.jobname[job],item.meshfilename).ToString();
            temp.Add(parts[i]);

            // A mesh that is already kept as a template or already queued is not queued again.
            if (m_SaveOBJList.ContainsKey(filePath) == true)
            {
                continue;
            }

            if (m_LoadingABList.Contains(filePath) == true)
            {
                continue;
            }

            m_LoadingABList.Add(filePath);
        }
    }

    // 로딩맵에 추가하고 나서의 실제 로딩 꼬따리....
    public IEnumerator Load()
    {
        // The counters and per-load collections are reset here, so entities from a previous Load
        // are no longer found by GetEntity.
        m_CurrnetPatchCount = 0;
        m_IsDone = false;

        m_EntityList.Clear();
        m_EnemyList.Clear();

        m_EnemyMaxCount.Clear();

        // Scene Load
        for (int i = 0; i < m_LoadingSceneList.Count; ++i)
        {
            AsyncOperation async = null;
            string[] temps = m_LoadingSceneList[i].Split('/');
            // The first scene replaces the current one, and each later scene is loaded additively
            // on top of it.
            if (i == 0)
            {
                async = Application.LoadLevelAsync(temps[temps.Length - 1]);
            }
            else
            {
                async = Application.LoadLevelAdditiveAsync(temps[temps.Length - 1]);
            }

            while(async.isDone == false)
            { 
                yield return null; 
            }

            m_CurrnetPatchCount++;
        }

        // Player
        for (int i = 0; i < m_LoadingPlayerList.Count; ++i)
        {
            KeyValuePair<int, string> item = m_LoadingPlayerList.ElementAt(i);
            string name = item.Value;

            // The template comes back uninstantiated. Its path is cached even when it is null, and
            // a missing prefab skips the player without counting it.
            GameObject orgData = LoadGameOBJ(item.Value);
            if (m_SaveOBJList.ContainsKey(item.Value) == false)
            {
                m_SaveOBJList.Add(item.Value, orgData);
            }

            if (orgData == null)
            {
                continue;
            }

            GameObject instance = Instantiate(orgData) as GameObject;            
            Player user         = instance.GetComponent<Player>();

            List<int> temp = null;            
            if (m_PartsList.TryGetValue(item.Key, out temp) == true)
            {
                for (int j = 0; j < temp.Count; ++j)
                {
                    if (gamemanager.Instance.itemlist.ContainsKey(temp[j]) == true)
                    {
                        Item data = gamemanager.Instance.itemlist[temp[j]];
                        string fileName = new StringBuilder().AppendFormat("Model/{0}/{1}", gamemanager.Instance.jobname[(int)user.player], data.meshfilename).ToString();

                        GameObject meshData = LoadGameOBJ(fileName);
                        if (meshData != null)
                        {
                            if (m_SaveOBJList.ContainsKey(fileName) == false)
                            {
                                m_SaveOBJList.Add(fileName, meshData);
                            }
                            // The slot index j is cast to Item.Parts, so the list order written by
                            // AddPart decides which slot each mesh equips.
                            user.Equip((Item.Parts)j, temp[j],Instantiate(meshData) as GameObject);
                        }
                    }
                    else
                    {
                        // An id not in itemlist, such as the -1 that AddPart stores, equips the
                        // slot with no mesh.
                        user.Equip((Item.Parts)j, temp[j], null);
                    }
                }
            }

            m_EntityList.Add(item.Key, instance);
            m_CurrnetPatchCount++;
            // Yields a frame after each player so progress can change between them.
            yield return null;
        }

        // Pets
        for (int i = 0; i < m_LoadingPetList.Count; ++i)
        {
            KeyValuePair<int, string> item = m_LoadingPetList.ElementAt(i);
            string name = item.Value;

            // Pets and enemies are instantiated straight from the template, which is not added to
            // m_SaveOBJList here.
            GameObject instance = LoadGameOBJ(name, true);            
            if (instance)
            {
                m_EntityList.Add(item.Key, instance);
            }            
            m_CurrnetPatchCount++;
            yield return null;
        }

        // Enemy
        for (int i = 0; i < m_LoadingEnemyList.Count; ++i)
        {
            KeyValuePair<int, string> item = m_LoadingEnemyList.ElementAt(i);
            string name = item.Value;

            // Unlike the pet loop, this loop does not yield, so all enemies are created within one
            // frame.
            GameObject instance = LoadGameOBJ(name, true);
            if (instance)
            {
                m_EntityList.Add(item.Key, instance);
            }
            m_CurrnetPatchCount++;
        }

        for (int i = 0; i < m_LoadOBJList.Count; ++i)
        {
            // Loose objects are only cached as templates, not instantiated; a missing prefab is
            // skipped without counting.
            GameObject orgData = LoadGameOBJ(m_LoadOBJList[i]);
            if (orgData == null)
            {
                continue;
            }

            if (m_SaveOBJList.ContainsKey(m_LoadOBJList[i]) == false)
            {
                m_SaveOBJList.Add(m_LoadOBJList[i], orgData);
            }
            m_CurrnetPatchCount++;
        }

        // Drops every cached AssetBundle while keeping the assets already loaded from them, then
        // marks the load done.
        AssetBundleManager.Unload(false);
        m_IsDone = true;
    }

    GameObject LoadGameOBJ(string path, bool isInst = false)       
    {
        // Serves from m_SaveOBJList before Resources and instantiates only when isInst is true;
        // this method caches nothing itself.
        if (m_SaveOBJList.ContainsKey(path) == true)
        {
            return isInst == true ? Instantiate(m_SaveOBJList[path]) as GameObject : m_SaveOBJList[path];
        }

        GameObject prefab = Resources.Load("Data/" + path) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        return isInst == true ? Instantiate(prefab) as GameObject : prefab;
    }    

    Dictionary<string, int> m_EnemyMaxCount = new Dictionary<string, int>();

    public GameObject GetEnemy(string name)
    {
        List<GameObject> temp = null;
        if (m_EnemyList.TryGetValue(name, out temp) == false)
        {
            return null;
        }

        // Returns the first pooled enemy under that name that is inactive in the hierarchy, or
        // null when all are active or the name has no pool.
        GameObject finder = null;
        for (int i = 0; i < temp.Count; ++i)
        {
            if (temp[i].activeInHierarchy == true)
            {
                continue;
            }
            finder = temp[i];
            break;
        }
        return finder;
    }
    public GameObject GetEntity(int entityID)
    {
        if (m_EntityList.ContainsKey(entityID) == false)
        {
            return null;
        }
        return m_EntityList[entityID];
    }

    public void RemoveSaveOBJ(string name)
    {
        for (int i = 0; i < m_SaveOBJList.Count; ++i)
        {
            // Matches by substring, so each key containing name is removed; stepping i back makes
            // the element now at that position get checked.
            if (m_SaveOBJList.ElementAt(i).Key.IndexOf(name) != -1)
            {
                m_SaveOBJList.Remove(m_SaveOBJList.ElementAt(i--).Key);
            }
        }
    }

    /// <summary>
    /// 리소스 파일을 로딩하여 넘겨줌. 이건 리소스에 미리 들어가있어야 사용이 가능합니다.
    /// </summary>
    /// <param name="path">리소스의 경로</param>
    /// <param name="name">리소스 파일의 이름.</param>
    /// <param name="isInstance">생성할건지 여부. </param>
    /// <param name="isSaveORGData">저장할건지 여부. 시작할 때 생성해놓지 않고, 자주 사용하지 않는것들은 True를 넣는편이 낭비가 덜합니다.</param>
    /// <returns></returns>
    public UnityEngine.Object LoadResource(string path, string name, bool isInstance = false, bool isSaveORGData = false)
    {
        // The lookup is by name alone: m_SaveOBJList first, then m_CurrentSceneSaveOBJList, then
        // Resources under Data/.
        if (m_SaveOBJList.ContainsKey(name) == true)
        {
            return isInstance == true ? Instantiate(m_SaveOBJList[name]) as GameObject : m_SaveOBJList[name];
        }
        else if (m_CurrentSceneSaveOBJList.ContainsKey(name) == true)
        {
            // Asking to keep a per-scene entry promotes it to m_SaveOBJList, so Reset no longer
            // drops it.
            if (isSaveORGData == true)
            {
                m_SaveOBJList.Add(name, m_CurrentSceneSaveOBJList[name]);
                m_CurrentSceneSaveOBJList.Remove(name);
                return isInstance == true ? Instantiate(m_SaveOBJList[name]) as GameObject : m_SaveOBJList[name];
            }
            else
                return isInstance == true ? Instantiate(m_CurrentSceneSaveOBJList[name]) as GameObject : m_CurrentSceneSaveOBJList[name];
        }

        UnityEngine.Object obj = null;

        // Only a GameObject is kept; any other asset type comes back null from the cast.
        obj = Resources.Load("Data/" + name) as GameObject;
        if (obj != null)
        {
            if (isSaveORGData == true)
            {
                if (m_SaveOBJList.ContainsKey(name) == false)
                {
                    m_SaveOBJList.Add(name, obj as GameObject);
                }
            }
            else
            {
                if (m_CurrentSceneSaveOBJList.ContainsKey(name) == false)
                {
                    m_CurrentSceneSaveOBJList.Add(name, obj as GameObject);
                }
            }
        }

        if (obj != null && isInstance == true)
        {
            // A fresh load is instantiated at the origin with no rotation, while cached hits keep
            // the prefab's own transform.
            obj = Instantiate(obj, Vector3.zero, Quaternion.identity);
        }
        return obj;
    }

    public UnityEngine.Object LoadResourceDirectABEncrypt(string name, bool isInstance = false)
   {
        AssetBundle assetbundle = AssetBundleManager.loadassetbundleEncrypt(name);
        if (assetbundle == null)
        {
            return null;
        }

        // The asset name is the last segment of name; for example, Monster/Orc loads Orc from the
        // bundle.
        string[] splits = name.Split('/');
        string withoutExt = splits[splits.Length - 1];

        UnityEngine.Object newObj = assetbundle.Load(withoutExt, typeof(GameObject));

        AssetBundleManager.Unload(name, VERSION, false);

        GameObject obj = null;
        if (newObj != null && isInstance == true)
        {
            obj = Instantiate(newObj, Vector3.zero, Quaternion.identity) as GameObject;
            newObj = null;
        }

        // Returns the instance when one was made, otherwise the loaded asset, which is null when
        // the bundle has no GameObject of that name.
        return obj != null ? obj : newObj;
    }

    public UnityEngine.Object LoadResourceDirectAB(string path,string name, bool isInstance = false, bool isSaveORGData = false)
    {
        UnityEngine.Object obj = null;
        if (m_SaveOBJList.ContainsKey(name) == true)
        {
            return isInstance == true ? Instantiate(m_SaveOBJList[name]) as GameObject : m_SaveOBJList[name];
        }
        else if (m_CurrentSceneSaveOBJList.ContainsKey(name) == true)
        {
            if (isSaveORGData == true)
            {
                m_SaveOBJList.Add(name, m_CurrentSceneSaveOBJList[name]);
                m_CurrentSceneSaveOBJList.Remove(name);
                return isInstance == true ? Instantiate(m_SaveOBJList[name]) as GameObject : m_SaveOBJList[name];
            }
            else
                return isInstance == true ? Instantiate(m_CurrentSceneSaveOBJList[name]) as GameObject : m_CurrentSceneSaveOBJList[name];
        }
        // Same lookup order and caching as LoadResource: the two caches first, then Resources
        // under Data/.
        obj = Resources.Load("Data/" + name) as GameObject;

        GameObject temp = null;
        if (obj != null)
        {
            if (isSaveORGData == true)
            {
                if (m_SaveOBJList.ContainsKey(name) == false)
                {
                    m_SaveOBJList.Add(name, obj as GameObject);
                }
            }
            else
            {
                if (m_CurrentSceneSaveOBJList.ContainsKey(name) == false)
                {
                    m_CurrentSceneSaveOBJList.Add(name, obj as GameObject);
                }
            }
        }
        if (obj != null && isInstance == true)
        {
            temp = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            obj = null;
        }
        // Returns the new instance when one was made, otherwise the template or null.
        return temp != null ? temp : obj;
    }
}
