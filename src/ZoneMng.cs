/*
 * Builds a dungeon's objects from the loaded map data, keeps them grouped by zone ID, and answers
 * the queries that combat and AI code make about them. CreateObject clears the previous build and
 * starts a coroutine that instantiates one map entry per frame, then the hidden summon pools;
 * m_IsLoadingObject turns true only when that finishes, and GetObjectList and GetAllActor return
 * nothing before then. Zone monsters stay inactive and hidden until ActiveMonster schedules
 * DelayCreateMonster for them, either on a timer or later through CheckAllKillMobGroup. Players
 * and pets are kept in their own lists, and the targeting helpers filter the GetAllActor result
 * for the current zone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZoneMng : BiSingleton<ZoneMng>
{
	public enum E_EVENT_STATE
	{
		None = 0,
		Ing,
		end,
	}
	/// <summary>
	/// The one dungeon-wide clear condition object. _CreateObject overwrites it for each
	/// DungeonClearCondition entry, so only the last entry read is kept; GetDungeonClearCondition
	/// and SetQuestGoal read it.
	/// </summary>
	private GameObject m_goClearCondition = null;
	private List<GameObject> m_lstActiveMonster = null;
	private int m_nActiveMonsterCount = 0;
	/// <summary>
	/// Current zone ID. GetAllActor, ActiveMonster's clear-condition check, CheckAllKillMobGroup
	/// and GetCountAliveMobHaveGroupID look only at objects of this zone.
	/// </summary>
	private int m_CurzoneID = 0;
	private int m_PrevZoneID = 0;

	/// <summary>
	/// Zones keyed by zone ID. Each Add* method creates a Zone the first time its ID is seen, and
	/// Clear empties the dictionary after deleting the zones' objects.
	/// </summary>
	private Dictionary<int, Zone> m_ZoneList = new Dictionary<int, Zone>();
	public List<GameObject> m_lstPlayer = new List<GameObject>();
	public List<GameObject> m_lstPet = new List<GameObject>();
	/// <summary>
	/// Waypoints read from PathWay map entries, each tagged with its zone ID; ClearZonePath removes
	/// one zone's entries.
	/// </summary>
	public List<ZonePath> m_LstWay = new List<ZonePath>();

	/// <summary>
	/// Pending spawn coroutines keyed by actor, added by ActiveMonster. CheckAllKillMobGroup stops
	/// and removes an entry to spawn early, and DelayCreateMonster removes its own entry when it
	/// finishes. Dictionary.Add throws on an existing key, so an actor may have only one pending
	/// entry at a time.
	/// </summary>
	public Dictionary<Actor, IEnumerator> dicCreateActorList = new Dictionary<Actor, IEnumerator>();

	public GameObject m_goMaincam = null;

	/// <summary>
	/// Set true only as the last step of _CreateObject and reset to false by Clear, so true means
	/// the build has finished.
	/// </summary>
	public bool m_IsLoadingObject = false;

	/// <summary>
	/// Count of pets and monsters loaded in the current build. LoadPet reads it in crusader mode as
	/// the index into the crusader enemy codes before both loaders increment it.
	/// </summary>
	private int m_MapMobCount = 0;

	/// <summary>
	/// Reused buffer for GetAllActor. It is cleared on every call, so callers receive the CloneList
	/// result instead of the buffer.
	/// </summary>
	private List<Actor> m_LstActor = new List<Actor>();
	/// <summary>
	/// Reused buffer for GetDeathAllActor, cleared on every call in the same way as m_LstActor.
	/// </summary>
	private List<Actor> m_LstDeathActor = new List<Actor>();

	/// <summary>
	/// Actors collected by the last ActiveMonster call; GetEnemys returns this list itself, and
	/// DeathAllEnemy and EnableAIEnemy walk it.
	/// </summary>
	private List<Actor> m_LstEnemy = new List<Actor>();

	/// <summary>
	/// Monsters whose data asks for summons. It is filled during the object pass of _CreateObject
	/// and turned into hidden summon pools after that pass.
	/// </summary>
	public List<SummonInfo> m_LstSummonInfo = new List<SummonInfo>();

	/// <summary>
	/// Load fraction from 0 to 1, updated as _CreateObject walks the map entries.
	/// </summary>
	public float progress = 0;

	/// <summary>
	/// Highest waypoint index seen among PathWay entries in the current build.
	/// </summary>
	public int maxWayIndex = 0;

	public E_EVENT_STATE m_eEvent = E_EVENT_STATE.None;

	private float raidbossdameagedelta;

	public int PrevZoneID
	{
		get
		{
			return m_PrevZoneID;
		}
		set
		{
			m_PrevZoneID = value;
		}
	}

	public int CurZoneID
	{
		get
		{
			return m_CurzoneID;
		}
		set
		{
			m_CurzoneID = value;
		}
	}
	
	public int MapMobCount
	{
		get
		{
			return m_MapMobCount;
		}
		set
		{
			m_MapMobCount = value;
		}
	}

	/// <summary>
	/// Marks the manager's object to survive scene loads before running the base singleton setup.
	/// </summary>
	public override void Init ()
	{
		DontDestroyOnLoad(this.gameObject);
		base.Init();
	}

	/// <summary>
	/// Ticks DungeonManager once per frame, but only after the gamemanager singleton exists.
	/// </summary>
	void Update()
	{
		if(gamemanager.Instance == null)
			return;

		DungeonManager.Update();
	}

	/// <summary>
	/// Tears down the current build. StopAllCoroutines runs first so neither a running load nor a
	/// pending spawn coroutine keeps touching objects that are destroyed below.
	/// </summary>
	public void Clear()
	{
		StopAllCoroutines();

		for(int inx = 0 ; inx < m_lstPet.Count ; inx++)
		{
			Destroy(m_lstPet[inx]);
		}
		m_lstPet.Clear();

		for(int inx = 0 ; inx < m_lstPlayer.Count ; inx++)
		{
			// Player.Clear is called on each player before its object is destroyed.
			m_lstPlayer[inx].GetComponent<Player>().Clear();
			Destroy(m_lstPlayer[inx]);
		}
		m_lstPlayer.Clear();

		List<int> lstZoneKey = new List<int>(m_ZoneList.Keys);

		for(int inx = 0 ; inx < lstZoneKey.Count ; inx++)
		{
			// For each zone, deletes every object type value from 0 through 10 before the
			// dictionary itself is emptied further down.
			for(int inxkind = 0 ; inxkind < 11 ; inxkind++)
			{
				DelAll(lstZoneKey[inx], (eObjectType)inxkind);
			}
		}

		// Resets zone IDs, counters and waypoints; with m_IsLoadingObject false, GetObjectList and
		// GetAllActor return nothing until the next build completes.
		m_CurzoneID = 0;
		m_PrevZoneID = 0;
		m_ZoneList.Clear();
		m_nActiveMonsterCount = 0;
		m_MapMobCount = 0;
		m_LstWay.Clear();
		maxWayIndex = 0;
		m_IsLoadingObject = false;
	}

	/// <summary>
	/// Starts a new build. It returns at once while the objects load over many frames, so callers
	/// wait on progress or m_IsLoadingObject.
	/// </summary>
	public void CreateObject()
	{
		Clear();
		m_MapMobCount = 0;
		m_LstWay.Clear();
		maxWayIndex = 0;
		StartCoroutine(_CreateObject());
	}

	/// <summary>
	/// Gathers monster-type objects from every zone, plus all players and pets, with no filtering
	/// by state or activity.
	/// </summary>
	public List<GameObject> GetAllObject()
	{
		List<GameObject> lst = new List<GameObject>();
		foreach(KeyValuePair<int, Zone> element in m_ZoneList)
		{
			List<GameObject> tempList = element.Value.GetObjectList(eObjectType.Monster);
			lst.AddRange(tempList);
		}

		List<GameObject> lstTempPlayer = GetPlayerList();
		lst.AddRange(lstTempPlayer);

		List<GameObject> lstTempPet = GetPetList();
		lst.AddRange(lstTempPet);

		return lst;
	}

	/// <summary>
	/// Spawns one map pet entry as an enemy-side actor in its zone. It returns without counting
	/// anything if the pet data or model is missing.
	/// </summary>
	void LoadPet(ObjectData data)
	{
		PetData cdata = null;
		// In crusader mode the pet ID comes from enemyCode at index m_MapMobCount, which LoadPet
		// and LoadEnemy both increment. The n-th pet or monster loaded (counting from 0) therefore
		// selects the n-th code. In other modes the map entry's object ID is used.
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
			cdata = DataLoader.m_PetDataList.GetData(gamemanager.Instance.m_CrusaderData.enemyCode[m_MapMobCount]);
		else
			cdata = DataLoader.m_PetDataList.GetData(data.m_ObjectID);
		if(cdata == null)
			return;

		string stringFile = cdata.EngName;

		// The model is loaded from the "04.Models/" bundle path as "Pet/P_" followed by the pet's
		// EngName.
		string path = new System.Text.StringBuilder().AppendFormat("Pet/P_{0}", stringFile).ToString();
		GameObject merObj = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", path) as GameObject;
		if(merObj == null)
			return;

		Quaternion localRotation = Quaternion.Euler(new Vector3(0f, data.m_RotY, 0f));
		// The pet is placed half a unit above the map position.
		Vector3 vPosCale = new Vector3(data.m_position.x, data.m_position.y + 0.5f, data.m_position.z);

		GameObject hitObj = Instantiate(merObj) as GameObject;
		hitObj.transform.position = new Vector3(vPosCale.x, vPosCale.y, vPosCale.z);

		hitObj.transform.localRotation = localRotation;

		Pet script = hitObj.GetComponent<Pet>();
		gamemanager.Instance.AddPetAI(hitObj);

		// The map range's x and z are divided by 3 to get the scale, while y is used as is. For
		// example, a range of (3, 2, 6) gives a scale of (1, 2, 2).
		hitObj.transform.localScale	= new Vector3(data.m_Range.x /3, data.m_Range.y, data.m_Range.z /3);
		// The map regen delay is multiplied by TestManager's regen ratio.
		script.m_fDelayRegeon = data.m_DelayRegen * TestManager.Instance.m_RegenRatio;

		script.m_eMobCreateType = data.m_eMobCreateType;
		script.m_nMobCreateValue = data.m_nMobCreateValue;
		script.m_TempTime = data.m_Temp;
		script.m_nMobGroupID = data.m_nMobGroupID;

		// Pets loaded from the map join team Red.
		script.m_eTeam = E_TEAM.Red;

		if(BiSingleton<UIMgr>.Instance != null)
		{
			script.m_HpUI = Instantiate(Resources.Load("UIItem/EnemyHP")) as GameObject;
			script.m_HpUI.transform.parent = BiSingleton<UIMgr>.Instance.nameRoot;
			script.m_HpUI.transform.localScale = Vector3.one;
			script.m_HpUI.GetComponent<EnemyHP>().Init(script);
		}

		// Every skill gets the same level as the pet: the crusader enemyLV in crusader mode,
		// otherwise the current quest's MobLevel.
		int[] _nSkillLv = new int[cdata.SkillID.Length];

		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
		{
			// The third argument is the running m_MapMobCount in crusader mode and 0 otherwise.
			script.Init(cdata, gamemanager.Instance.m_CrusaderData.enemyLV, m_MapMobCount);
			
			for(int inx = 0 ; inx < cdata.SkillID.Length ; inx++)
			{
				_nSkillLv[inx] = gamemanager.Instance.m_CrusaderData.enemyLV;
			}
		}
		else
		{
			QuestData questData = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
			script.Init(cdata, questData.MobLevel, 0);

			for(int inx = 0 ; inx < cdata.SkillID.Length ; inx++)
			{
				_nSkillLv[inx] = questData.MobLevel;
			}
		}

		script.CalcAbility();
		script.m_SkillButtonIndex = 0;
		script.m_attackrange = new float[2];
		script.m_attackrange[0] = cdata.AtkMinRange;
		script.m_attackrange[1] = cdata.AtkRange;
		gamemanager.Instance.InitPetSkill(hitObj, cdata.SkillID, _nSkillLv);

		// The pet is left in Wait and inactive. CheckAllKillMobGroup treats a pet in Wait as not
		// yet spawned, and DelayCreateMonster activates it later.
		script.SetAction(Actor.Action.Wait);

		script.gameObject.SetActive(false);
		script.m_HpUI.SetActive(false);

		m_MapMobCount++;

		// Registered under the Monster type, so zone monster queries, group counts and
		// ActiveMonster include pets.
		AddEnemy(data.m_nZoneID, hitObj);
	}

	/// <summary>
	/// Spawns one map monster entry hidden, inactive and untargetable in its zone. It returns early
	/// if the monster data or model is missing.
	/// </summary>
	void LoadEnemy(ObjectData data)
	{
		if(DataLoader.m_MonsterDataList.GetData(data.m_ObjectID) == null)
			return;

		MonsterData mobdata	= DataLoader.m_MonsterDataList.GetData(data.m_ObjectID);
		string stringFile 		= mobdata.file;

		// The model path is "Enemy/" + file + "_" under "04.Models/"; the summon pass builds
		// summon paths the same way.
		string path = new System.Text.StringBuilder().AppendFormat("Enemy/{0}_", stringFile).ToString();

		GameObject clone = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", path) as GameObject;
		if(clone == null)
			return;
			
		Enemy script = clone.GetComponent<Enemy>();

		if(clone != null)
		{
			GameObject hitObj;

			Quaternion localRotation = Quaternion.Euler(new Vector3(0f, data.m_RotY, 0f));
			// The position half a unit above the map point is also stored in m_CreatePos, which
			// DelayCreateMonster later uses as the origin for its ground raycast.
			Vector3 vPosCale = new Vector3(data.m_position.x, data.m_position.y + 0.5f, data.m_position.z);

			hitObj = Instantiate(clone) as GameObject;
			hitObj.transform.position = new Vector3(vPosCale.x, vPosCale.y, vPosCale.z);
			hitObj.transform.localRotation = localRotation;

			script = hitObj.GetComponent<Enemy>();
			script.IsLoadComplete = false;
			script.m_MobDataID = data.m_ObjectID;
			script.m_CreatePos = vPosCale;
			script.m_Data = DataLoader.m_MonsterDataList.GetData(data.m_ObjectID);

			// A Repeat respawn type sets Rebirth, which GetEnemysCaseRebirth reads. Rebirth
			// monsters also have the GameObjectDestroy state cleared.
			if(data.m_eMonsterRespanType == eMonsterRespanType.Repeat)
			{
				script.AddActorState(E_ACTOR_STATE.Rebirth);
			}
			else
			{
				script.ClearActorState(E_ACTOR_STATE.Rebirth);
			}

			if(script.IsActorState(E_ACTOR_STATE.Rebirth))
			{
				script.ClearActorState(E_ACTOR_STATE.GameObjectDestroy);
			}

			// The regen delay is scaled by TestManager's ratio, and the running regen timer starts
			// at zero.
			script.DelayRegeon = data.m_DelayRegen * TestManager.Instance.m_RegenRatio;
			script.CurDelayRegeon = 0;
			script.m_eMobCreateType = data.m_eMobCreateType;
			script.m_nMobCreateValue = data.m_nMobCreateValue;
			script.m_TempTime = data.m_Temp;
			script.m_nMobGroupID = data.m_nMobGroupID;
			// The attack range scale uses the map range's x before the division by 3 applied to
			// the transform.
			script.m_ScaleAttackRange = data.m_Range.x;
			
			hitObj.transform.localScale	= new Vector3(data.m_Range.x /3, data.m_Range.y, data.m_Range.z /3);

			if(BiSingleton<UIMgr>.Instance != null)
			{
				script.m_HpUI = Instantiate(Resources.Load("UIItem/EnemyHP")) as GameObject;
				script.m_HpUI.transform.parent = BiSingleton<UIMgr>.Instance.nameRoot;
				script.m_HpUI.transform.localScale = Vector3.one;
				script.m_HpUI.GetComponent<EnemyHP>().Init(script);

				script.m_HpUI.SetActive(false);
			}

			// The character controller stays off until DelayCreateMonster turns it back on at
			// spawn.
			hitObj.GetComponent<CharacterController>().enabled = false;

			// The monster level is the current quest's MobLevel, so quest data for m_playquestid
			// must exist here.
			QuestData questData = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
			script.m_Level = questData.MobLevel;

			m_MapMobCount++;
			// NoTarget plus hidden plus inactive keeps the monster out of GetAllActor until it is
			// spawned.
			script.AddActorState(E_ACTOR_STATE.NoTarget);

			script.SetVisible(false);

			script.gameObject.SetActive(false);

			AddEnemy(data.m_nZoneID, hitObj);

			// A monster with a positive SummonMobCnt is queued so its summon pool is built after
			// all map entries are loaded.
			if(mobdata.SummonMobCnt > 0)
			{
				SummonInfo data1 = new SummonInfo(script.gameObject, mobdata.SummonMobCnt, mobdata.SummonMobID);
				m_LstSummonInfo.Add(data1);
			}
		}
	}

	/// <summary>
	/// Loading coroutine started by CreateObject. It first walks every map entry, dispatching on
	/// object type, and then builds the summon pools.
	/// </summary>
	IEnumerator _CreateObject()
	{
		m_LstSummonInfo.Clear();
		maxWayIndex = 0;

		for(int inxObj = 0 ; inxObj < BiSingleton<DungeonMap>.Instance.m_cObjectList.Count ; inxObj++)
		{
			ObjectData cObjectData = BiSingleton<DungeonMap>.Instance.m_cObjectList[inxObj];
			// Progress is index over count. With 10 entries, entering index 4 gives 0.4 and the
			// last entry gives 0.9; only the end of the coroutine sets 1.
			progress = inxObj / (float)BiSingleton<DungeonMap>.Instance.m_cObjectList.Count;
			
			switch(cObjectData.m_ObjectType)
			{
				case eObjectType.Pet:
					LoadPet(cObjectData);
					break;

				case eObjectType.Monster:
					LoadEnemy(cObjectData);
					break;
					
				case eObjectType.Trigger:	//스타트 트리거
				{
					// A Start trigger uses the ZoneStartTrigger prefab, placed and scaled from the
					// map entry and registered to its zone.
					if(cObjectData.m_eTriggerType == eTriggerType.Start)
					{
						GameObject oTriggerRes = (GameObject)Resources.Load("Dungeon/ZoneStartTrigger");
						GameObject oTrigger = (GameObject)GameObject.Instantiate(oTriggerRes);
						oTrigger.name = oTrigger.name.Replace("(Clone)", string.Empty);
						oTrigger.transform.position = cObjectData.m_position;
						Quaternion localRotation = Quaternion.Euler(new Vector3(0f, cObjectData.m_RotY, 0f));
						oTrigger.transform.localRotation = localRotation;
						oTrigger.transform.localScale = cObjectData.m_Range;
						oTrigger.GetComponent<ZoneStartDungeonTrigger>().m_nZoneID = cObjectData.m_nZoneID;
						oTrigger.GetComponent<ZoneStartDungeonTrigger>().m_eTriggerType = cObjectData.m_eTriggerType;
						AddTrigger(cObjectData.m_nZoneID, oTrigger);
					}
					else if(cObjectData.m_eTriggerType != eTriggerType.CameraSwitch)	//카메라 스위치는 제외
					{
						GameObject oTriggerRes = (GameObject)Resources.Load("Dungeon/ZoneSwitchTrigger");
						GameObject oTrigger = (GameObject)GameObject.Instantiate(oTriggerRes);
						oTrigger.name = oTrigger.name.Replace("(Clone)", string.Empty);
						oTrigger.transform.position = cObjectData.m_position;
						Quaternion localRotation = Quaternion.Euler(new Vector3(0f, cObjectData.m_RotY, 0f));
						oTrigger.transform.localRotation = localRotation;
						oTrigger.transform.localScale = cObjectData.m_Range;
						oTrigger.GetComponent<ZoneSwitchDungeonTrigger>().m_nZoneID = cObjectData.m_nZoneID;
						oTrigger.GetComponent<ZoneSwitchDungeonTrigger>().m_eTriggerType = cObjectData.m_eTriggerType;

						string stringFile = DataLoader.m_SwitchObjectDataList.GetData(cObjectData.m_ObjectID).file;
						
						string strSwitch = new System.Text.StringBuilder().AppendFormat("Dungeon/{0}", stringFile).ToString();
	
						GameObject switchRes = (GameObject)Resources.Load(strSwitch);
						GameObject switchObj = (GameObject)GameObject.Instantiate(switchRes);
						// The switch model sits at the trigger's origin as its child, so it
						// follows the trigger's rotation and scale.
						switchObj.transform.parent = oTrigger.transform;
						switchObj.transform.localPosition = Vector3.zero;
	
						AddTrigger(cObjectData.m_nZoneID, oTrigger);
					}
				}
				break;
	
				case eObjectType.ZoneBlock:
				{
					// Zone blocks without data are skipped. The rest are created inactive and
					// shown or hidden later through SetActiveZoneBlock.
					ZoneBlockObjectData data = DataLoader.m_ZoneBlockObjectDataList.GetData(cObjectData.m_ObjectID);
					if(data != null)
					{
						string stringFile = DataLoader.m_ZoneBlockObjectDataList.GetData(cObjectData.m_ObjectID).file;
					
						string str = new System.Text.StringBuilder().AppendFormat("Dungeon/{0}", stringFile).ToString();
	
						GameObject oZoneBlockObj = (GameObject)Resources.Load(str);
						GameObject oZoneBlock = (GameObject)GameObject.Instantiate(oZoneBlockObj);
						oZoneBlock.name = oZoneBlock.name.Replace("(Clone)", string.Empty);
						oZoneBlock.transform.position = cObjectData.m_position;
						Quaternion localRotation = Quaternion.Euler(new Vector3(0f, cObjectData.m_RotY, 0f));
						oZoneBlock.transform.localRotation = localRotation;
						oZoneBlock.transform.localScale = cObjectData.m_Range;
						oZoneBlock.GetComponent<ZoneBlock>().m_nZoneID = cObjectData.m_nZoneID;
						oZoneBlock.SetActive(false);
						AddZoneBlock(cObjectData.m_nZoneID, oZoneBlock);
					}
				}
				break;
	
				case eObjectType.ZoneClearCondition:
				{
					// Each zone's clear condition object carries the map entry's condition list.
					// GetZoneClearCondition looks it up by zone ID.
					GameObject oTemp = (GameObject)Resources.Load("Dungeon/ZoneClearCondition");
	
					GameObject oClearCondition = (GameObject)GameObject.Instantiate(oTemp);
					oClearCondition.name = oClearCondition.name.Replace("(Clone)", string.Empty);
					oClearCondition.transform.position = cObjectData.m_position;
					Quaternion localRotation = Quaternion.Euler(new Vector3(0f, cObjectData.m_RotY, 0f));
					oClearCondition.transform.localRotation = localRotation;
					oClearCondition.GetComponent<ZoneClearCondition>().m_nZoneID = cObjectData.m_nZoneID;
					oClearCondition.GetComponent<ZoneClearCondition>().m_ClearConditionList = cObjectData.m_ClearConditionList;
					AddZoneClearCondition(cObjectData.m_nZoneID, oClearCondition);
				}
				break;
				
				// Npc entries create nothing in this pass; AddNpc is the only way an npc gets into
				// a zone.
				case eObjectType.Npc:
				
				break;
				
				
				case eObjectType.DungeonClearCondition:
				{
					GameObject oTemp = (GameObject)Resources.Load("Dungeon/DungeonClearCondition");
	
					GameObject oClearCondition = (GameObject)GameObject.Instantiate(oTemp);
					oClearCondition.name = oClearCondition.name.Replace("(Clone)", string.Empty);
					oClearCondition.transform.position = cObjectData.m_position;
					Quaternion localRotation = Quaternion.Euler(new Vector3(0f, cObjectData.m_RotY, 0f));
					oClearCondition.transform.localRotation = localRotation;
					oClearCondition.GetComponent<DungeonClearCondition>().m_nZoneID = cObjectData.m_nZoneID;
					oClearCondition.GetComponent<DungeonClearCondition>().m_ClearConditionList = cObjectData.m_ClearConditionList;
	
					// Not added to any zone; kept in the single field, so a later
					// DungeonClearCondition entry replaces an earlier one.
					m_goClearCondition = oClearCondition;
				}
				break;

				case eObjectType.Block:
				{
					// A Block is just an unregistered box collider with the entry's position,
					// rotation and scale.
					GameObject oBlockObj = new GameObject("Block");
					oBlockObj.AddComponent<BoxCollider>();
					oBlockObj.name = "Block";
					oBlockObj.transform.position = cObjectData.m_position;
					Quaternion localRotation = Quaternion.Euler(new Vector3(0f, cObjectData.m_RotY, 0f));
					oBlockObj.transform.localRotation = localRotation;
					oBlockObj.transform.localScale = cObjectData.m_Range;
				}
				break;

				case eObjectType.CallEvent:
				{
					// A call-event object carries the entry's event file and is registered to its
					// zone, so GetZoneCallEvent can find it.
					GameObject oCallEventObj = new GameObject("Block");
					oCallEventObj.AddComponent<BoxCollider>();
					oCallEventObj.name = "CallEvent";
					oCallEventObj.transform.position = cObjectData.m_position;
					oCallEventObj.AddComponent<ZoneCallEvent>();
					oCallEventObj.GetComponent<ZoneCallEvent>().m_nZoneID = cObjectData.m_nZoneID;
					oCallEventObj.GetComponent<ZoneCallEvent>().m_EventFile = cObjectData.m_EventFile;
	
					oCallEventObj.GetComponent<ZoneCallEvent>().m_nZoneID = cObjectData.m_nZoneID;
					oCallEventObj.GetComponent<ZoneCallEvent>().m_EventFile = cObjectData.m_EventFile;
	
					AddZoneCallEvent(cObjectData.m_nZoneID, oCallEventObj);
				}
				break;
				
				case eObjectType.PathWay:
				{
					// The waypoint is recorded with its index, position and zone ID, and
					// maxWayIndex keeps the largest index seen.
					ZonePath pathpos = new ZonePath();
					pathpos.pathindex	 = cObjectData.m_nWayIndex;
					pathpos.position	 = cObjectData.m_position;
					pathpos.zoneid		 = cObjectData.m_nZoneID;

					maxWayIndex = Mathf.Max(pathpos.pathindex, maxWayIndex);
					m_LstWay.Add(pathpos);

					// A named empty marker object is placed at the waypoint as
					// "Way:{index}Zone:{zone}"; it is not stored anywhere.
					GameObject temp = new GameObject();
					temp.transform.position = pathpos.position;
					temp.name = new System.Text.StringBuilder().AppendFormat("Way:{0}Zone:{1}",cObjectData.m_nWayIndex, pathpos.zoneid).ToString();
				}	
				break;
			}

			// Yields after each map entry, so loading takes one frame per entry and progress can
			// be drawn between them.
			yield return null;
		}

		// Builds a pool of hidden summon instances for each queued monster. Entries whose summon
		// monster data is missing are skipped.
		for(int inx = 0 ; inx < m_LstSummonInfo.Count ; inx++)
		{
			SummonInfo summoninfo = m_LstSummonInfo[inx];

			MonsterData cMonsterData = DataLoader.m_MonsterDataList.GetData(summoninfo.nMobID);
			if(cMonsterData == null)
				continue;

			string stringFile = DataLoader.m_MonsterDataList.GetData(summoninfo.nMobID).file;
			
			string path = new System.Text.StringBuilder().AppendFormat("Enemy/{0}_", stringFile).ToString();

			summoninfo.parent.GetComponent<Enemy>().SummonRes = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/", path) as GameObject;
			summoninfo.parent.GetComponent<Enemy>().MaxSummon = summoninfo.nMaxSummon;
			// The parent enemy receives the summon prefab, the maximum count and an array with
			// that many slots, which the loop below fills.
			summoninfo.parent.GetComponent<Enemy>().SummonObj = new GameObject[summoninfo.nMaxSummon];
			
			for(int iSummon = 0 ; iSummon < summoninfo.nMaxSummon ; iSummon++)
			{
				// Each instance is created at the manager's own transform position, with its
				// controller off, hidden, and its HP bar hidden.
				Vector3 vPos = this.transform.position;
				summoninfo.parent.GetComponent<Enemy>().SummonObj[iSummon] = Instantiate(summoninfo.parent.GetComponent<Enemy>().SummonRes, new Vector3(vPos.x, vPos.y, vPos.z), Quaternion.identity) as GameObject;
				Enemy enemy = summoninfo.parent.GetComponent<Enemy>().SummonObj[iSummon].GetComponent<Enemy>();
				enemy.SetVisible(false);
				enemy.GetComponent<CharacterController>().enabled = false;
				enemy.m_Data = DataLoader.m_MonsterDataList.GetData(summoninfo.nMobID);
				enemy.m_HpUI = Instantiate(Resources.Load("UIItem/EnemyHP")) as GameObject;
				enemy.m_HpUI.transform.parent = BiSingleton<UIMgr>.Instance.nameRoot;
				enemy.m_HpUI.transform.localScale = Vector3.one;
				enemy.m_HpUI.GetComponent<EnemyHP>().Init(enemy);
				enemy.m_HpUI.SetActive(false);
				// The summon level is set from currentQuest only when one exists.
				if(gamemanager.Instance.currentQuest != null)
				{
					enemy.m_Level = gamemanager.Instance.currentQuest.MobLevel;
				}
				// m_IsStart false keeps the summon out of GetAllActor until something starts it.
				enemy.m_IsStart = false;
				enemy.m_MobDataID = summoninfo.nMobID;
			}
			// Yields once per parent monster, not once per summon instance.
			yield return null;
		}

		progress = 1;

		// The flag is set only after the summon pools exist, so code waiting on it sees a complete
		// build.
		BiSingleton<ZoneMng>.Instance.m_IsLoadingObject = true;
	}

	/// <summary>
	/// Returns null for an unknown zone ID.
	/// </summary>
	public Zone GetZone(int nZoneID)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			return m_ZoneList[nZoneID];
		}
		return null;
	}

	/// <summary>
	/// Registers a monster-type object under a zone and creates the Zone on first use. The other
	/// Add* methods follow the same pattern for their own object type.
	/// </summary>
	public void AddEnemy(int nZoneID, GameObject add)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.Monster, add);
		}
		else
		{
			m_ZoneList.Add(nZoneID, new Zone());
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.Monster, add);
		}
	}

	public void AddTrigger(int nZoneID, GameObject add)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.Trigger, add);
		}
		else
		{
			m_ZoneList.Add(nZoneID, new Zone());
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.Trigger, add);
		}
	}

	public void AddZoneBlock(int nZoneID, GameObject add)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.ZoneBlock, add);
		}
		else
		{
			m_ZoneList.Add(nZoneID, new Zone());
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.ZoneBlock, add);
		}
	}

	public void AddZoneClearCondition(int nZoneID, GameObject add)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.ZoneClearCondition, add);
		}
		else
		{
			m_ZoneList.Add(nZoneID, new Zone());
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.ZoneClearCondition, add);
		}
	}

	/// <summary>
	/// Registers an npc object under a zone; _CreateObject never calls this, so npcs appear only
	/// when other code adds them.
	/// </summary>
	public void AddNpc(int nZoneID, GameObject add)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.Npc, add);
		}
		else
		{
			m_ZoneList.Add(nZoneID, new Zone());
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.Npc, add);
		}
	}

	public void AddZoneCallEvent(int nZoneID, GameObject add)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.CallEvent, add);
		}
		else
		{
			m_ZoneList.Add(nZoneID, new Zone());
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Add(eObjectType.CallEvent, add);
		}
	}

	/// <summary>
	/// This method and the other per-zone forwarders below do nothing, or return null, 0 or false,
	/// when the zone ID is unknown.
	/// </summary>
	public void SetActiveAll(int nZoneID, eObjectType objecttype, bool bActive)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.SetActiveAll(objecttype, bActive);
		}
	}

	public void SetActive(int nZoneID, eObjectType objecttype, GameObject Target, bool bActive)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.SetActive(objecttype, Target, bActive);
		}
	}

	public void Del(int nZoneID, eObjectType objecttype, GameObject del)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Del(objecttype, del);
		}
	}

	public void Del(int nZoneID, eObjectType objecttype, int nMobID)
	{
		bool bCheck = false;
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.Del(objecttype, nMobID);
		}
	}

	public void DelAll(int nZoneID, eObjectType objecttype)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.DelAll(objecttype);
		}
	}

	/// <summary>
	/// Asks the zone for its alive monster count, or returns 0 for an unknown zone.
	/// </summary>
	public int GetZoneAliveMonsterCount(int nZoneID)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			return oZone.GetAliveMonsterCount();
		}
		return 0;
	}

	/// <summary>
	/// Sums the alive monster counts over every zone, not just the current one.
	/// </summary>
	public int GetDungeonAliveMonsterCount()
	{
		int nCount = 0;
		foreach(KeyValuePair<int,Zone> element in m_ZoneList)
		{
            Zone oZone = element.Value;
            nCount += oZone.GetAliveMonsterCount();
		}
		return nCount;
	}

	/// <summary>
	/// Collects the Actor component of every monster-type object in every zone, including pets and
	/// inactive objects.
	/// </summary>
	public List<Actor> GetAllZoneMonster()
	{
		List<Actor> lstZoneMonster = new List<Actor>();

		foreach(KeyValuePair<int,Zone> element in m_ZoneList)
		{
            Zone oZone = element.Value;
            List<GameObject> lstMonster = oZone.GetObjectList(eObjectType.Monster);

			if(lstMonster != null)
			{
				for(int inx = 0 ; inx < lstMonster.Count ; inx++)
				{
					lstZoneMonster.Add(lstMonster[inx].GetComponent<Actor>());
				}
			}
		}

		return lstZoneMonster;
	}

	/// <summary>
	/// Returns the ZoneClearCondition component of the first object in the zone's clear-condition
	/// list that has one.
	/// </summary>
	public ZoneClearCondition GetZoneClearCondition(int nZoneID)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			List<GameObject> lstZoneClearCondition = oZone.GetObjectList(eObjectType.ZoneClearCondition);
			if(lstZoneClearCondition == null)
				return null;
			
			for(int inx = 0 ; inx < lstZoneClearCondition.Count ; inx++)
			{
				if(lstZoneClearCondition[inx].GetComponent<ZoneClearCondition>() != null)
				{
					return lstZoneClearCondition[inx].GetComponent<ZoneClearCondition>();
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The Trigger list holds both start and switch triggers, so the component check skips start
	/// triggers and returns the first switch trigger.
	/// </summary>
	public ZoneSwitchDungeonTrigger GetZoneSwitchTrigger(int nZoneID)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			List<GameObject> lstZoneTrigger = oZone.GetObjectList(eObjectType.Trigger);
			if(lstZoneTrigger == null)
				return null;
			
			for(int inx = 0 ; inx < lstZoneTrigger.Count ; inx++)
			{
				if(lstZoneTrigger[inx].GetComponent<ZoneSwitchDungeonTrigger>() != null)
				{
					return lstZoneTrigger[inx].GetComponent<ZoneSwitchDungeonTrigger>();
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Uses Unity's object truth test, so null is returned both when no condition was loaded and
	/// when its object was destroyed.
	/// </summary>
	public DungeonClearCondition GetDungeonClearCondition()
	{
		if(m_goClearCondition)
			return m_goClearCondition.GetComponent<DungeonClearCondition>();
		return null;
	}

	public ZoneCallEvent GetZoneCallEvent(int nZoneID)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];

			// The key check returns null for a zone that never registered a call event, before the
			// list is requested.
			if(!oZone.m_ZoneObject.ContainsKey(eObjectType.CallEvent))
				return null;
				
			List<GameObject> lstZoneCallEvent = oZone.GetObjectList(eObjectType.CallEvent);
			
			if(lstZoneCallEvent == null)
				return null;
			
			for(int inx = 0 ; inx < lstZoneCallEvent.Count ; inx++)
			{
				if(lstZoneCallEvent[inx].GetComponent<ZoneCallEvent>() != null)
				{
					return lstZoneCallEvent[inx].GetComponent<ZoneCallEvent>();
				}
			}
		}
		return null;
	}

	public void SetMonsterAIStart(int nZoneID)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.SetMonsterAIStart();
		}
	}

	public void SetActiveStartTrigger(int nZoneID, bool bActive)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.SetActiveStartTrigger(bActive);
		}
	}

	/// <summary>
	/// Returns null until loading has finished and for unknown zones, so callers must check for
	/// null.
	/// </summary>
	public List<GameObject> GetObjectList(int nZoneID, eObjectType objectType)
	{
		if(m_IsLoadingObject == false)
			return null;
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			return oZone.GetObjectList(objectType);
		}
		return null;
	}

	/// <summary>
	/// Unlike GetObjectList, this method does not check the loading flag.
	/// </summary>
	public GameObject[] GetObjectArray(int nZoneID, eObjectType objectType)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			return oZone.GetOjbectArray(objectType);
		}
		return null;
	}

	public bool CheckVisibleMonster(int nZoneID, GameObject obj)
	{
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			return oZone.CheckVisibleMonster(obj);
		}
		return false;
	}

	
	IEnumerator _ActiveMonster()
	{
		while(m_nActiveMonsterCount != m_lstActiveMonster.Count)
		{
			m_lstActiveMonster[m_nActiveMonsterCount++].SetActive(true);
			yield return new WaitForSeconds(0.5f);
		}
		yield return null;
	}

	/// <summary>
	/// Wakes the monsters of a zone. Each monster is made untargetable again, its HP bar is hidden,
	/// and it is added to m_LstEnemy. Depending on its create type, a delayed spawn is scheduled.
	/// bActive is not read.
	/// </summary>
	public void ActiveMonster(int nZoneID, bool bActive)
	{
		m_LstEnemy.Clear();
		// The result is null before loading finishes, in which case the method returns with
		// m_LstEnemy left empty.
		m_lstActiveMonster = GetObjectList(nZoneID, eObjectType.Monster);
		if(m_lstActiveMonster == null)
			return;
		for(int inx = 0; inx < m_lstActiveMonster.Count ; inx++)
		{
			Actor actor = m_lstActiveMonster[inx].GetComponent<Actor>();
			Enemy enemy = actor as Enemy;
			if(enemy != null)
			{
				enemy.m_searchtype = Enemy.SearchType.LocalCheck;
				enemy.AddActorState(E_ACTOR_STATE.NoTarget);
				// The check uses CurZoneID's clear condition, not nZoneID's, and its result is
				// used directly. With a TimeDeffece condition, enemies search the whole world
				// without raycasts and get zero move range.
				if(GetZoneClearCondition(CurZoneID).IsHaveClearCondition(EZoneClearCondition.TimeDeffece))
				{
					enemy.m_searchtype = Enemy.SearchType.WorldCheck;
					enemy.m_bCheckRacast = false;
					enemy.m_MaxMoveRange = 0f;
				}
			}

			if(actor.m_HpUI != null)
			{
				actor.m_HpUI.SetActive(false);
			}

			// In SandBag test mode, only the first actor is kept and scheduled.
			if(TestManager.Instance.m_SandBag && m_LstEnemy.Count > 0)
				continue;
			
			m_LstEnemy.Add(actor);
			// Temp monsters spawn after m_nMobCreateValue seconds, and TimeORAllKillMobGroup
			// monsters after m_TempTime. Other types wait for CheckAllKillMobGroup or other
			// callers.
			if(actor.m_eMobCreateType == eMonsterCreateType.Temp)
			{
				IEnumerator coroutine = DelayCreateMonster(actor, actor.m_nMobCreateValue);
				dicCreateActorList.Add(actor, coroutine);
				StartCoroutine(coroutine);
			}

			if(actor.m_eMobCreateType == eMonsterCreateType.TimeORAllKillMobGroup)
			{
				IEnumerator coroutine = DelayCreateMonster(actor, actor.m_TempTime);
				dicCreateActorList.Add(actor, coroutine);
				StartCoroutine(coroutine);
			}
		}
	}

	/// <summary>
	/// Spawns an actor after a delay. The object is activated at once but stays hidden until the
	/// wait ends. It then places and reveals an enemy, or shows a pet, and removes the actor's
	/// pending entry.
	/// </summary>
	IEnumerator DelayCreateMonster(Actor actor, float fDelayTime)
	{
		actor.gameObject.SetActive(true);
		
		// A zero delay still waits one frame before spawning.
		if(fDelayTime == 0f)
			yield return null;
		else
			yield return new WaitForSeconds(fDelayTime);

		Enemy enemy = actor as Enemy;
		if(enemy != null)
		{
			// Casts 999 units straight down from m_CreatePos against the GROUND layer only, and
			// snaps the enemy to the hit point; with no hit, m_CreatePos is used as is.
			LayerMask lay = 1 << LayerMask.NameToLayer("GROUND");
			RaycastHit hit = new RaycastHit();

			if (Physics.Linecast(enemy.m_CreatePos, new Vector3(enemy.m_CreatePos.x, enemy.m_CreatePos.y - 999, enemy.m_CreatePos.z), out hit, lay))
			{
				enemy.transform.position = new Vector3(hit.point.x, hit.point.y, hit.point.z);
			}
			else
			{
				enemy.transform.position = enemy.m_CreatePos;
			}
			
			// m_IsStart marks the enemy as spawned, which CheckAllKillMobGroup relies on to skip
			// it.
			enemy.m_IsStart = true;

			foreach(GameObject _obj in ((Enemy)enemy.gameObject.GetComponent(typeof(Enemy))).m_mesh)
			{
				_obj.gameObject.SetActive(true);
			}

			((Enemy)enemy.gameObject.GetComponent(typeof(Enemy))).enabled = true;
			if ((CharacterController)enemy.gameObject.GetComponent(typeof(CharacterController)) != null)
			{
				enemy.gameObject.GetComponent<CharacterController>().enabled = true;
			}
			if(enemy.m_HpUI != null)
			{
				enemy.m_HpUI.SetActive(true);
			}
			
			enemy.ChangeOrgShader();

			enemy.SetVisible(true);
			// The spawned enemy's HP is refilled to full before its AI receives "COME".
			enemy.m_hp = enemy.m_fullhp;
			enemy.m_ai.SendEvent("COME");
		}
		else
		{
			// Any actor that is not an Enemy is handled as a Pet here and set to Idle with its HP
			// bar shown.
			Pet pet = actor as Pet;
			
			if(!actor.gameObject.activeInHierarchy && pet.m_hp > 0.0f)
			{
				Instantiate(gamemanager.Instance.sumonEffect, pet.transform.position, gamemanager.Instance.sumonEffect.transform.localRotation);
			}
			
			actor.gameObject.SetActive(true);
			
			pet.SetAction(Actor.Action.Idle);

			if(pet.m_HpUI != null)
			{
				pet.m_HpUI.SetActive(true);
			}
		}
		// The entry is removed at the end, so dicCreateActorList lists only actors that are still
		// waiting.
		actor.SimpleShadowSet(true);
		if(dicCreateActorList.ContainsKey(actor))
		{
			dicCreateActorList.Remove(actor);
		}
	}

	/// <summary>
	/// Adds a player once; a duplicate is ignored.
	/// </summary>
	public void AddPlayer(GameObject AddGo)
	{
		if(m_lstPlayer.Contains(AddGo) == false)
			m_lstPlayer.Add(AddGo);
	}

	/// <summary>
	/// Removes a listed player and marks it hidden and Death, then destroys it after 3 seconds.
	/// Objects not in the list are ignored.
	/// </summary>
	public void DelPlayer(GameObject DelGo)
	{
		if(m_lstPlayer.Contains(DelGo) == true)
		{
			m_lstPlayer.Remove(DelGo);
			
			DelGo.GetComponent<Actor>().SetVisible(false);
			DelGo.GetComponent<Actor>().AddActorState(E_ACTOR_STATE.Death);
			Destroy(DelGo, 3f);
		}
	}

	public void AddPet(GameObject AddGo)
	{
		if(m_lstPet.Contains(AddGo) == false)
		{
			m_lstPet.Add(AddGo);
		}
	}

	/// <summary>
	/// Removes a listed pet and destroys it after 3 seconds.
	/// </summary>
	public void DelPet(GameObject DelGo)
	{
		if(m_lstPet.Contains(DelGo) == true)
		{
			m_lstPet.Remove(DelGo);
			Destroy(DelGo, 3f);
		}
	}

	/// <summary>
	/// Destroys all players without calling Player.Clear, unlike Clear.
	/// </summary>
	public void ClearPlayer()
	{
		for(int inx = 0 ; inx < m_lstPlayer.Count ; inx++)
		{
			Destroy(m_lstPlayer[inx]);
		}
		m_lstPlayer.Clear();
	}

	public void ClearPet()
	{
		for(int inx = 0 ; inx < m_lstPet.Count ; inx++)
		{
			Destroy(m_lstPet[inx]);
		}
		m_lstPet.Clear();
	}

	/// <summary>
	/// Returns true if any active player or pet is alive. An ally counts as down only when it has
	/// the Death state and its HP is at or below zero at the same time.
	/// </summary>
	public bool IsAllyLife()
	{
		List<GameObject> lstLife = new List<GameObject>();
		
		lstLife.AddRange(GetPlayerList());
		lstLife.AddRange(GetPetList());

		for(int inx = 0 ; inx < lstLife.Count ; inx++)
		{
			if(!lstLife[inx].activeInHierarchy)
				continue;
				
			if(lstLife[inx] == null)
				continue;
			
			if(lstLife[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death) && lstLife[inx].GetComponent<Actor>().m_hp <= 0.0f)
				continue;
			
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the live list, so changes a caller makes affect the manager.
	/// </summary>
	public List<GameObject> GetPlayerList()
	{
		return m_lstPlayer;
	}

	public List<GameObject> GetPetList()
	{
		return m_lstPet;
	}
	
	/// <summary>
	/// Spawns waiting current-zone monsters whose watched group has no members left. Enemies
	/// already started and pets not in Wait are skipped.
	/// </summary>
	public void CheckAllKillMobGroup()
	{
		List<GameObject> lstObj = GetObjectList(CurZoneID, eObjectType.Monster);
		if(lstObj == null)
		return;
		for(int inx = 0 ; inx < lstObj.Count ; inx++)
		{
			Actor actor = lstObj[inx].GetComponent<Actor>();
			if(actor is Enemy && lstObj[inx].GetComponent<Enemy>().m_IsStart)
			{
				continue;					
			}
			else if(actor is Pet && lstObj[inx].GetComponent<Pet>().m_action != Actor.Action.Wait)
			{
				continue;
			}
			eMonsterCreateType mobType = lstObj[inx].GetComponent<Actor>().m_eMobCreateType;
			if(lstObj[inx].GetComponent<Actor>().m_eMobCreateType == eMonsterCreateType.AllKillMobGroup
				|| lstObj[inx].GetComponent<Actor>().m_eMobCreateType == eMonsterCreateType.TimeORAllKillMobGroup)
			{
				// For these types, m_nMobCreateValue holds the watched group ID. For example, an
				// actor with value 7 spawns once GetCountAliveMobHaveGroupID(7) returns 0.
				int _nMobGroupID = lstObj[inx].GetComponent<Actor>().m_nMobCreateValue;
				int nCount = GetCountAliveMobHaveGroupID(_nMobGroupID);
				if(nCount == 0)
				{
					// A pending timer for the actor is stopped first, so the actor cannot be
					// spawned a second time when that timer ends.
					if(dicCreateActorList.ContainsKey(actor))
					{
						IEnumerator coroutine = dicCreateActorList[actor];
						StopCoroutine(coroutine);
						dicCreateActorList.Remove(actor);
					}
					StartCoroutine(DelayCreateMonster(lstObj[inx].GetComponent<Actor>(), 0.0f));
				}					
			}
		}
	}
	
	/// <summary>
	/// Counts every current-zone monster-type object whose m_nMobGroupID matches, with no HP or
	/// state check. The count falls only when objects leave the zone's list. Before loading
	/// finishes, it returns 0.
	/// </summary>
	public int GetCountAliveMobHaveGroupID(int _nMobGroupID)
	{
		int nCount = 0;
		List<GameObject> lstObj = GetObjectList(CurZoneID, eObjectType.Monster);
		if(lstObj == null)
			return nCount;
		for(int inx = 0 ; inx < lstObj.Count ; inx++)
		{
			int nMobGroupID = lstObj[inx].GetComponent<Actor>().m_nMobGroupID;
			if(_nMobGroupID == nMobGroupID)
			{
				nCount++;
			}
		}
		return nCount;
	}

	/// <summary>
	/// Builds one goal line per dungeon clear condition and sends the list to the UI as
	/// "INGAME_SetGoal". It does nothing in battle mode.
	/// </summary>
	public void SetQuestGoal()
	{
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
			return;

		DungeonClearCondition oDungeonClearCondition = BiSingleton<ZoneMng>.Instance.GetDungeonClearCondition();

		List<string> lstQuestData = new List<string>();
		for(int inx = 0 ; inx < oDungeonClearCondition.m_ClearConditionList.Count ; inx++)
		{
			ClearContionValue data = oDungeonClearCondition.m_ClearConditionList[inx];
			switch(data.m_eZoneClearCondition)
			{
				case EZoneClearCondition.Static_Monster:
					// m_SubValue[0] is a comma list of monster IDs and m_SubValue[1] the target
					// count; progress is looked up by the first ID and capped at the count. For
					// example, "101,102" and "5" with progress 7 show both names, the localized
					// text, then "5/5".
					string[] strMonster = data.m_SubValue[0].Split(new char[]{ ',' }, System.StringSplitOptions.RemoveEmptyEntries); 
					int mob = int.Parse(strMonster[0]);
					int count = int.Parse(data.m_SubValue[1]);	
					int indexArchive = oDungeonClearCondition.GetIndex(EZoneClearCondition.Static_Monster, mob);
					int nArchiveValue = oDungeonClearCondition.GetArchiveValue(indexArchive);
					if(count < nArchiveValue)
						nArchiveValue = count;
					System.Text.StringBuilder sbName = new System.Text.StringBuilder();
					for(int inxmon = 0 ; inxmon < strMonster.Length ; inxmon++)
					{
						if(inxmon != 0)
							sbName.Append(",");
						sbName.Append(DataLoader.m_MonsterDataList.GetData(int.Parse(strMonster[inxmon])).name);
					}
					// Localized text 201382 follows the joined monster names.
					sbName.Append(BiLocalization.Get(201382));
                        lstQuestData.Add(new System.Text.StringBuilder().AppendFormat("{0}{1}/{2}", sbName.ToString(), nArchiveValue, count).ToString());
                    break;
				case EZoneClearCondition.GetItem:
					// For items, m_SubValue[0] is a comma list of item codes and m_SubValue[2] the
					// target count. The line uses the quest's goal string at the condition's
					// index, followed by capped progress and count.
					string [] strItem = data.m_SubValue[0].Split(new char[]{ ',' }, System.StringSplitOptions.RemoveEmptyEntries); 
					int itemcode = int.Parse(strItem[0]);
					int itemcount = int.Parse(data.m_SubValue[2]);	
					int itemindex = oDungeonClearCondition.GetIndex(EZoneClearCondition.GetItem, itemcode);
					int nitemArchiveValue = oDungeonClearCondition.GetArchiveValue(itemindex);
					if(itemcount < nitemArchiveValue)
						nitemArchiveValue = itemcount;
                        lstQuestData.Add(new System.Text.StringBuilder().AppendFormat("{0} {1}/{2}", DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid).m_DungeonQoal_string[inx], nitemArchiveValue, itemcount).ToString());
                    break;
				default:
					// Any other condition shows the quest's goal string at the same index, or
					// nothing when the quest data is missing.
					QuestData questdata = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);
					if(questdata != null)
					{
						lstQuestData.Add(questdata.m_DungeonQoal_string[inx]);
					}
					break;
			}
			
		}

		BiSingleton<UIMgr>.Instance.SendEvent("INGAME_SetGoal", lstQuestData);
	}

	/// <summary>
	/// Lists actors that can be targeted. Battle mode lists players and pets only; other modes also
	/// list current-zone monsters unless exceptMonster is set. Before loading finishes, the result
	/// is empty.
	/// </summary>
	public List<Actor> GetAllActor(bool exceptMonster = false)
	{
		int Zone = CurZoneID;
		m_LstActor.Clear();
		
		if(!(BiSingleton<ZoneMng>.Instance.m_IsLoadingObject) )
			return m_LstActor;

		// Battle-mode players are filtered only for invisibility and activity, with no HP or Death
		// check.
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
		{
			List<GameObject> TempList = GetPlayerList();
			
			if (TempList != null)
			{
				for (int inx = 0; inx < TempList.Count; inx++)
				{
					if(TempList[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.invisible))
						continue;
					if(!TempList[inx].gameObject.activeInHierarchy)
						continue;
					m_LstActor.Add(TempList[inx].GetComponent<Actor>());
				}
			}
			
			TempList = GetPetList();
			if (TempList != null)
			{
				for (int inx = 0; inx < TempList.Count; inx++)
				{
					if(!TempList[inx].gameObject.activeInHierarchy)
						continue;
					if(TempList[inx] == null)
						continue;
					if(TempList[inx].GetComponent<Actor>().m_hp <= 0.0f)
						continue;
					if(TempList[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
						continue;
					if(TempList[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.invisible))
						continue;
					m_LstActor.Add(TempList[inx].GetComponent<Actor>());
				}
			}			
		}
		else
		{
			// Monsters must be enabled, have HP above zero, be started if they are enemies, be
			// active, and have none of Death, invisible, NoDamage or NoTarget.
			if(!exceptMonster)
			{	
				if(m_ZoneList.ContainsKey(Zone))
				{
					Zone oZone = m_ZoneList[Zone];
					List<GameObject> TempList = oZone.GetObjectList(eObjectType.Monster);
					if(TempList != null)
					{
						for(int inx = 0 ; inx < TempList.Count ; inx++)
						{
							if(TempList[inx] == null)
								continue;
							Actor m_ActorScript = TempList[inx].GetComponent<Actor>();
							Enemy m_EnemyScript = TempList[inx].GetComponent<Enemy>();
							if(!m_ActorScript.enabled)
								continue;
							if(m_ActorScript.m_hp <= 0.0f)
								continue;
							if(m_EnemyScript != null)
							{
								if(!m_EnemyScript.m_IsStart)
									continue;
							}
							if(!TempList[inx].gameObject.activeInHierarchy)
								continue;
							if(m_ActorScript.IsActorState(E_ACTOR_STATE.Death))
								continue;
							if(m_ActorScript.IsActorState(E_ACTOR_STATE.invisible))
								continue;
							if(m_ActorScript.IsActorState(E_ACTOR_STATE.NoDamage))
								continue;
							if(m_ActorScript.IsActorState(E_ACTOR_STATE.NoTarget))
								continue;
							
							m_LstActor.Add(m_ActorScript);
						}
					}					
				}
			}
			

			// Outside battle mode, players and pets must be active, visible, have HP above zero
			// and not be in Death.
			List<GameObject> TempList2 = GetPlayerList();
			if(TempList2 != null)
			{
				
			for (int inx = 0; inx < TempList2.Count; inx++)
			{
				if(TempList2[inx] == null)
					continue;
				if(!TempList2[inx].gameObject.activeInHierarchy)
					continue;
				if(TempList2[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.invisible))
					continue;
				if(TempList2[inx].GetComponent<Actor>().m_hp <= 0.0f)
					continue;
				if(TempList2[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
					continue;
				
				m_LstActor.Add(TempList2[inx].GetComponent<Actor>());
			}
			}	
		
			TempList2 = GetPetList();
			if (TempList2 != null)
			for (int inx = 0; inx < TempList2.Count; inx++)
			{
				if(!TempList2[inx].gameObject.activeInHierarchy)
					continue;
				if(TempList2[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.invisible))
					continue;
				if(TempList2[inx].GetComponent<Actor>().m_hp <= 0.0f)
					continue;
				if(TempList2[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
					continue;
					
				m_LstActor.Add(TempList2[inx].GetComponent<Actor>());
			}
		}

		return ListExtensions.CloneList(m_LstActor);
	}

	/// <summary>
	/// Collects inactive actors in the Death state. Players must also match eTeam; pets are not
	/// checked by team.
	/// </summary>
	public List<Actor> GetDeathAllActor(E_TEAM eTeam)
	{
		m_LstDeathActor.Clear();

		List<GameObject> TempList = GetPlayerList();
		
		if (TempList != null)
		{
			for (int inx = 0; inx < TempList.Count; inx++)
			{
				if(TempList[inx] == null)
					continue;
				if(eTeam != TempList[inx].GetComponent<Actor>().m_eTeam)
					continue;
				if(TempList[inx].gameObject.activeInHierarchy)
					continue;
				if(!TempList[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
					continue;
				m_LstDeathActor.Add(TempList[inx].GetComponent<Actor>());
			}
		}			
		
		TempList = GetPetList();
		if (TempList != null)
		{
			for (int inx = 0; inx < TempList.Count; inx++)
			{
				if(TempList[inx] == null)
					continue;
				if(TempList[inx].gameObject.activeInHierarchy)
					continue;
				if(!TempList[inx].GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death))
					continue;
				m_LstDeathActor.Add(TempList[inx].GetComponent<Actor>());
			}
		}

		return ListExtensions.CloneList(m_LstDeathActor);
	}

	/// <summary>
	/// Hiding a zone's blocks also drops that zone's waypoints, before the blocks are toggled.
	/// </summary>
	public void SetActiveZoneBlock(int nZoneID, bool bActive)
	{
		if(bActive == false)
		{
			BiSingleton<ZoneMng>.Instance.ClearZonePath(nZoneID);
		}
		if(m_ZoneList.ContainsKey(nZoneID))
		{
			Zone oZone = m_ZoneList[nZoneID];
			oZone.SetActiveZoneBlock(bActive);
		}
	}

	//갈수 있는 위치
	public Vector3 GetSafeZone(Vector3 pos)
	{
		// Tries 12 directions 30 degrees apart, each 1.5 units from pos; index 3 is 90 degrees,
		// giving +x. It casts down from 200 above for 999 units and returns the first hit on
		// GROUND. If none lands on GROUND, pos is returned.
		for(int inx = 0 ; inx < 12 ; inx++)
		{
			Quaternion rotator = Quaternion.AngleAxis(inx * 30, Vector3.up);
			Vector3 foward = rotator * Vector3.forward;
			Vector3 vTargetPos = pos + (foward * 1.5f);
			vTargetPos.y += 200f;

			RaycastHit hit = new RaycastHit();
			if(Physics.Linecast(vTargetPos, new Vector3(vTargetPos.x, vTargetPos.y - 999f, vTargetPos.z), out hit))
			{
				if((hit.collider).gameObject.layer != LayerMask.NameToLayer("GROUND"))
				{
					continue;
				}
				return hit.point;
			}
		}

		return pos;
	}

	/// <summary>
	/// Uses the same 12 probes as GetSafeZone but collects every GROUND hit and returns one at
	/// random, or pos when none hits.
	/// </summary>
	public Vector3 GetSafeZoneRandom(Vector3 pos)
	{
		//때리려는 대상 주변으로 12개 포인트를 잡고 공격 가능한 장소들을 가져옴
		List<Vector3> lstTarget = new List<Vector3>();
		for(int inx = 0 ; inx < 12 ; inx++)
		{
			Quaternion rotator = Quaternion.AngleAxis(inx * 30, Vector3.up);
			Vector3 foward = rotator * Vector3.forward;
			Vector3 vTargetPos = pos + (foward * 1.5f);
			vTargetPos.y += 200f;

			RaycastHit hit = new RaycastHit();
			if(Physics.Linecast(vTargetPos, new Vector3(vTargetPos.x, vTargetPos.y - 999f, vTargetPos.z), out hit))
			{
				if((hit.collider).gameObject.layer != LayerMask.NameToLayer("GROUND"))
				{
					continue;
				}
				lstTarget.Add(hit.point);
			}
		}

		if(lstTarget.Count == 0)
		{
			return pos;
		}

		int nRandom = Random.Range(0, lstTarget.Count);
		return lstTarget[nRandom];
	}

	/// <summary>
	/// Nearest actor in GetAllActor on a different team than Source; null if none. The 999999 start
	/// value ignores anything farther away.
	/// </summary>
	public Actor GetMinDistanceActor(Actor Source)
	{
		List<Actor> TempList = GetAllActor();
		Actor NearTarget = null;
		float DistMin = 999999.0f;
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(Source.m_eTeam == TempList[inx].m_eTeam)
				continue;
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
				
			float dist = Vector3.Distance(Source.transform.position, TempList[inx].transform.position);
			if (dist < DistMin)
			{
				DistMin = dist;
				NearTarget = TempList[inx];
			}
		}
		
		return NearTarget;
	}

	/// <summary>
	/// Like the nearest-actor search above, but only actors within fCheckDist, inclusive, can be
	/// chosen.
	/// </summary>
	public Actor GetMinDistanceActor(Actor Source, float fCheckDist)
	{
		List<Actor> TempList = GetAllActor();
		
		Actor NearTarget = null;
		float DistMin = 999999.0f;
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(Source.m_eTeam == TempList[inx].m_eTeam)
				continue;
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
				
			float dist = Vector3.Distance(Source.transform.position, TempList[inx].transform.position);
			if (dist <= fCheckDist && dist < DistMin)
			{
				DistMin = dist;
				NearTarget = TempList[inx];
			}
		}
		
		return NearTarget;
	}
	
	/// <summary>
	/// Nearest other-team actor to a transform within fCheckDist, for callers that have no Actor of
	/// their own.
	/// </summary>
	public Actor GetMinDistanceActor(Transform tm, E_TEAM eMyTeam, float fCheckDist)
	{
		List<Actor> TempList = GetAllActor();
		
		Actor NearTarget = null;
		float DistMin = 999999.0f;
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
			if(TempList[inx].m_eTeam == eMyTeam)
				continue;

			float dist = Vector3.Distance(tm.position, TempList[inx].transform.position);
			if (dist <= fCheckDist && dist < DistMin)
			{
				DistMin = dist;
				NearTarget = TempList[inx];
			}
		}
		
		return NearTarget;
	}
	
	/// <summary>
	/// Farthest other-team actor within fCheckDist. The comparison is strict against a start of 0,
	/// so an actor at exactly zero distance is never chosen.
	/// </summary>
	public Actor GetMaxDistanceActor(Actor Source, float fCheckDist)
	{
		List<Actor> TempList = GetAllActor();

		
		Actor FarTarget = null;
		float DistMax = 0f;
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(Source.m_eTeam == TempList[inx].m_eTeam)
				continue;
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
				
			float dist = Vector3.Distance(Source.transform.position, TempList[inx].transform.position);
			if (dist <= fCheckDist && dist > DistMax)
			{
				DistMax = dist;
				FarTarget = TempList[inx];
			}
		}
		
		return FarTarget;
	}

	/// <summary>
	/// Picks uniformly among other-team actors within fCheckDist; Random.Range with ints excludes
	/// the upper bound. Returns null when none qualify.
	/// </summary>
	public Actor GetRandomActor(Actor Source, float fCheckDist)
	{
		List<Actor> TempList = GetAllActor();

		List<Actor> RandomList = new List<Actor>();
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(Source.m_eTeam == TempList[inx].m_eTeam)
				continue;
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
				
			float dist = Vector3.Distance(Source.transform.position, TempList[inx].transform.position);
			if (dist <= fCheckDist)
			{
				RandomList.Add(TempList[inx]);
			}
		}
		
		if(RandomList.Count == 0)
		{
			return null;
		}
		
		int nRandom = Random.Range(0, RandomList.Count);
		return RandomList[nRandom];
	}


	/// <summary>
	/// Returns every other-team actor within fCheckDist; the list is empty when none qualify.
	/// </summary>
	public List<Actor> GetDistanceActors(Actor Source, float fCheckDist)
	{
		List<Actor> TempList = GetAllActor();

		List<Actor> RandomList = new List<Actor>();
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(Source.m_eTeam == TempList[inx].m_eTeam)
				continue;
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
				
			float dist = Vector3.Distance(Source.transform.position, TempList[inx].transform.position);
			if (dist <= fCheckDist)
			{
				RandomList.Add(TempList[inx]);
			}
		}
		
		return RandomList;
	}


	/// <summary>
	/// Returns the actor of team eTeam with the lowest HP ratio whose horizontal distance from
	/// Source, ignoring height, is within fAttackRange.
	/// </summary>
	public Actor GetMinHpActor(Actor Source, E_TEAM eTeam, float fAttackRange = 9999)
	{
		List<Actor> TempList = GetAllActor();

		
		Actor NMinHpActor = null;
		float fMaxDist = 100000000f;
		
		for (int inx = 0; inx < TempList.Count; inx++)
		{
			if(eTeam != TempList[inx].m_eTeam)
				continue;
			if(!TempList[inx].gameObject.activeInHierarchy)
				continue;
			if(Vector3.Distance(new Vector3(Source.transform.position.x, 0, Source.transform.position.z), new Vector3(TempList[inx].transform.position.x, 0, TempList[inx].transform.position.z)) > fAttackRange)
				continue;
				
			//인식(시야) 범위 적용.
			
			float nowHp = TempList[inx].m_hp / TempList[inx].m_fullhp;
			// The ratio is hp over fullhp. The comparison is <=, so on a tie the later actor in
			// the list wins; for example, 30/100 beats 50/100.
			if (nowHp <= fMaxDist)
			{
				fMaxDist = nowHp;
				NMinHpActor = TempList[inx];
			}
		}
		return NMinHpActor;
	}

	public List<Actor> GetEnemys()
	{
		return m_LstEnemy;
	}

	/// <summary>
	/// Builds a new list of the m_LstEnemy entries that have the Rebirth state.
	/// </summary>
	public List<Actor> GetEnemysCaseRebirth()
	{
		List<Actor> lstRebirth = new List<Actor>();
		
		for(int inx = 0 ; inx < m_LstEnemy.Count ; inx++)
		{
			if(m_LstEnemy[inx].IsActorState(E_ACTOR_STATE.Rebirth))
				lstRebirth.Add(m_LstEnemy[inx]);
		}

		return lstRebirth;
	}

	/// <summary>
	/// Sends "Die" to each enemy's AI; any entry that is not an Enemy is treated as a Player and
	/// set to Die.
	/// </summary>
	public void DeathAllEnemy()
	{
		List<Actor> lstEnemy = ZoneMng.Instance.GetEnemys();
		for(int inx = 0 ; inx < lstEnemy.Count ; inx++)
		{
			Enemy script = lstEnemy[inx] as Enemy;
			if(script != null)
			{
				script.m_ai.SendEvent("Die");
			}
			else
			{
				Player player = lstEnemy[inx] as Player;
				player.SetAction(Actor.Action.Die);
			}
		}
	}

	/// <summary>
	/// Pauses or resumes listed enemies that are alive and active. Enemies get PAUSE or PAUSE_END;
	/// non-Enemy entries are treated as players and set to Wait, or back to Idle if active.
	/// </summary>
	public void EnableAIEnemy(bool
		 bActive)
	{
		List<Actor> lstEnemy = ZoneMng.Instance.GetEnemys();
		for(int inx = 0 ; inx < lstEnemy.Count ; inx++)
		{
			Enemy enemy = lstEnemy[inx] as Enemy;

			if(lstEnemy[inx].m_hp < 0.0f)
				continue;
			if(lstEnemy[inx].IsActorState(E_ACTOR_STATE.Death))
				continue;
			if(!lstEnemy[inx].gameObject.activeInHierarchy)
				continue;

			if(enemy != null)
			{
				if(bActive)
				{
					enemy.m_ai.SendEvent("PAUSE_END");
				}
				else
				{
					enemy.m_ai.SendEvent("PAUSE");
				}
			}
			else
			{
				Player player = lstEnemy[inx] as Player;
				if(bActive)
				{
					if(player.gameObject.activeInHierarchy)
					{
						player.SetAction(Actor.Action.Idle);
					}
				}
				else
				{
					player.SetAction(Actor.Action.Wait);
				}
			}
		}
	}

	/// <summary>
	/// Turns each pet's AI component on or off and sets the pet to Idle. TestManager.AITest chooses
	/// PetAI2 over PetAI.
	/// </summary>
	public void EnableAIPet(bool
		 bActive)
	{
		List<GameObject> lstPet = ZoneMng.Instance.GetPetList();
		for(int inx = 0 ; inx < lstPet.Count ; inx++)
		{
			if(TestManager.Instance.AITest == false)
			{
				((PetAI)lstPet[inx].GetComponent(typeof(PetAI))).enabled = bActive;
				lstPet[inx].GetComponent<Pet>().SetAction(Actor.Action.Idle);
			}
			else
			{
				((PetAI2)lstPet[inx].GetComponent(typeof(PetAI2))).enabled = bActive;
				lstPet[inx].GetComponent<Pet>().SetAction(Actor.Action.Idle);
			}
		}
	}

	/// <summary>
	/// Toggles AI on every player except the local one. AITest chooses PlayerAI2 over PlayerAi, and
	/// players without the chosen component are skipped.
	/// </summary>
	public void EnableAIPlayer(bool bActive)
	{
		List<GameObject> lstPlayer = ZoneMng.Instance.GetPlayerList();
		for(int inx = 0 ; inx < lstPlayer.Count ; inx++)
		{
			if(lstPlayer[inx] == gamemanager.Instance.localplayer)
			{
				continue;
			}
			if(TestManager.Instance.AITest == true)
			{
				if(lstPlayer[inx].GetComponent<PlayerAI2>() != null)
				{
					((PlayerAI2)lstPlayer[inx].GetComponent(typeof(PlayerAI2))).enabled = bActive;
					lstPlayer[inx].GetComponent<Player>().SetAction(Actor.Action.Idle);			
				}		
			}
			else
			{
				if(lstPlayer[inx].GetComponent<PlayerAi>() != null)
				{
					((PlayerAi)lstPlayer[inx].GetComponent(typeof(PlayerAi))).enabled = bActive;
					lstPlayer[inx].GetComponent<Player>().SetAction(Actor.Action.Idle);	
				}
			}
		}
	}

	/// <summary>
	/// Toggles the local player's AutoPlay; when it is turned off, the player is also set to Idle.
	/// </summary>
	public void EnableAIMyPlayer(bool bActive)
	{
		if(gamemanager.Instance.localplayer.GetComponent<AutoPlay>() != null)
		{
			gamemanager.Instance.localplayer.GetComponent<AutoPlay>().isActive = bActive;

			if(bActive == false)
				gamemanager.Instance.localplayer.SetAction(Actor.Action.Idle);
		}
	}

	int Comparison(int a, int b)
	{
		if (a < b) return -1;
		else if (a > b) return 1;
		else return 0;
	}

	/// <summary>
	/// Kills the listed enemies, then stops pet, other-player and local auto-play AI in that order.
	/// </summary>
	public void GameEnd()
	{
		DeathAllEnemy();
		EnableAIPet(false);
		EnableAIPlayer(false);
		EnableAIMyPlayer(false);
	}

	/// <summary>
	/// Inverts the pause flag for enemy and other-player AI; pets and the local player are not
	/// affected.
	/// </summary>
	public void AiPause(bool bPause)
	{
		BiSingleton<ZoneMng>.Instance.EnableAIEnemy(!bPause);
		BiSingleton<ZoneMng>.Instance.EnableAIPlayer(!bPause);
	}

	/// <summary>
	/// Removes waypoints in place, advancing the index only when nothing is removed. For zones
	/// [1,1,2] and ZoneId 1, the loop removes at 0 twice, then keeps 2.
	/// </summary>
	public void ClearZonePath(int ZoneId)
	{
		for(int i = 0; i < m_LstWay.Count; )
		{
			if(m_LstWay[i].zoneid == ZoneId)
				m_LstWay.RemoveAt(i);
			else
				i++;
		}
		
		if(gamemanager.Instance.localplayer.GetComponent<AutoPlay>() != null)
		{
			AutoPlay play = gamemanager.Instance.localplayer.GetComponent<AutoPlay>();
			MoveAI ai = play.mAiList[0] as MoveAI;
			// The auto-play move AI is always told to clear CurZoneID + 1, whatever ZoneId was
			// passed.
			int Zone = BiSingleton<ZoneMng>.Instance.CurZoneID + 1;
			ai.ClearZone(Zone);
		}
	}

	/// <summary>
	/// Applies a monster-skill buff to a player. If a WeaponDamagePecent buff with this skill ID
	/// already exists, values of effect type 3 are added to it and abilities are recalculated.
	/// Otherwise a new buff is created for each effect of type 4.
	/// </summary>
	void UpdateBuff(Player user, int skillID)
	{
		if(user == null)
			return;

		MobSkillData data = DataLoader.m_MonsterSkillDataList.GetData(skillID);
		if(data == null)
			return;

		BUFF_STATUS status = user.GetBuffID(E_BUFF_TYPE.WeaponDamagePecent, skillID);

		if(status != null)
		{
			for(int inx = 0 ; inx < skillinfo.MAX_SKILL_EFFECT ; inx++)
			{
				if(data.effecttype[inx] == 3)
				{
					status.fSkillVal += data.effectvalue[inx];
				}
			}

			user.CalcAbility();
		}
		else
		{
			for(int inx = 0 ; inx < skillinfo.MAX_SKILL_EFFECT ; inx++)
			{
				if(data.effecttype[inx] == 4)
				{
					BUFF_STATUS newbuffstatus = new BUFF_STATUS();
					newbuffstatus.nSkillID = skillID;
					newbuffstatus.fLifeTime = data.effectlifetime[inx];
					newbuffstatus.fSkillVal = data.effectvalue[inx];
					newbuffstatus.goAttacker = null;
					// A tick of zero or less falls back to a 1-second gap; the base life time
					// keeps the starting life time.
					if(data.effecttic[inx] > 0) 
					{
						newbuffstatus.fGapTime = data.effecttic[inx];
					}
					else
					{
						newbuffstatus.fGapTime = 1f;
					}

					newbuffstatus.fBaseLifeTime = newbuffstatus.fLifeTime;
					newbuffstatus.eType  = (E_BUFF_TYPE)data.effecttype[inx];

					user.SetBuffStatus(newbuffstatus.Clone(), null);
				}
			}
		}
	}

	//배틀 방송용 버프
	public void BattleBuffAtkUP()
	{
		// Applies skill 9999 to the local player and the battle player, and 9998 to each of their
		// pets that has a script. Repeated calls add onto the existing buffs.
		UpdateBuff(gamemanager.Instance.localplayer, 9999);
		for(int inx = 0 ; inx < gamemanager.Instance.localplayer.m_lstPet.Count ; inx++)
		{
			if(gamemanager.Instance.localplayer.m_lstPet[inx] == null || gamemanager.Instance.localplayer.m_lstPet[inx].script == null)
				continue;
			UpdateBuff(gamemanager.Instance.localplayer.m_lstPet[inx].script, 9998);
		}
		
		UpdateBuff(gamemanager.Instance.battlePlayer, 9999);
		for(int inx = 0 ; inx < gamemanager.Instance.battlePlayer.m_lstPet.Count ; inx++)
		{
			if(gamemanager.Instance.battlePlayer.m_lstPet[inx] == null || gamemanager.Instance.battlePlayer.m_lstPet[inx].script == null)
				continue;
			UpdateBuff(gamemanager.Instance.battlePlayer.m_lstPet[inx].script, 9998);
		}
	}
}
