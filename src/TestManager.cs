/*
 * Holds test and debug switches as Inspector fields, provides a lasting singleton, and writes
 * sandbag damage lines into a UI scroll view. Start overwrites several fields with fixed values,
 * so Inspector settings for those fields do not last past Start. Instance returns the stored
 * instance, or one found in the scene, or a new "_TestManager" object. AddSandbagData chooses a
 * scroll view by game mode and, in battle mode, by the attacker's team, and then adds one
 * formatted line.
 */
using UnityEngine;

public class TestManager : MonoBehaviour
{
	public bool	m_EnemyAttackAndSearchView;
	public bool	m_EnemyNaviPathView;
	public bool	m_PlayerDeath = true;
	public bool m_EnemyDeath = true;
	public bool m_PetDeath = true;
	public float m_IncWeaponDamage;
	private bool m_AITest = true;
	public bool m_IsAssetBundle;	// 번들링 여부 (true : 번들링 사용, false : Data 폴더 사용) 
	public bool m_IsLocalTable;		// 서버테이블 또는 로컬 데이터
	public bool m_IsTutorialTest;	// 튜토리얼 사운드 기획을 위하여	
	public int	m_TestPetID;		// 펫 ID를 test 할시 강제로 deck에 넣기 위한 용도 
	public int	m_TestGainPetID;	// 펫 ID를 test 할시 강제로 Gain에 넣기 위한 용도 
	public bool m_UsigCheat;
	public bool m_IsCheckClearAutoNextStage;
	public bool testServerEvent = false;
	public ServerEventType testServerEventType;
	public int testServerEventValue;
	public string testServerEventStartTime;
	public string testServerEventEndTime;

	public int m_WorldBossTestID;	// 월드보스 소환 조각 ID 강제로 값 사용시 사용하기 위한 것.

	public int m_TutorialTestStep = 1;
	public bool m_ConsumeMana = true;
	public bool m_EnableCoolTime = true;
	public bool m_TestServer = true;
	public bool m_ShowZoneRenderer = true;
	public bool m_SandBag;
	public bool m_RepresentPartner;

	public float m_RegenRatio = 1f;		// 체력 마력 재생력 배율
	public int	m_SpeedUp = 1;			// 스피드 업. 전투 속도가 너무 느림.
	public bool ignoreTimeScale;
	public string m_PetSkillName = "skill01";
	public int MobSkillChance = 0;
	public bool m_IsCommentTest = false;

	public bool AITest { get{return m_AITest;} }

	void Start()
	{
		// These fixed values replace whatever was set in the Inspector for these fields.
		m_IsLocalTable = false;
		m_IsTutorialTest = false;
		MobSkillChance = 0;
		m_IsCommentTest = false;
		m_TestGainPetID = 0;
		m_SpeedUp = 1;
		m_IsCheckClearAutoNextStage = false;
		m_WorldBossTestID = 0;

	}

	// Update is called once per frame
	void Update()
	{
	}

	void OnEnable()
	{
		// Only the first TestManager to be enabled is registered and kept across scene loads;
		// later ones do not replace it.
		if( instance == null )
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
	public static TestManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof (TestManager)) as TestManager;

			} 
			
			if( instance == null ) {
				var singletonObject = new GameObject("_TestManager");
				instance = singletonObject.AddComponent(typeof (TestManager)) as TestManager;
				
			}

			// Called on every access, so the returned instance lasts across scene loads however it
			// was obtained.
			DontDestroyOnLoad(instance);

			return instance;
		}
	}
	
	public void Init()
	{
		
	}

	private static TestManager instance;

	public void AddSandbagData(float damage,GameObject attacker,bool cri,int type = 0)
	{
		GameObject scrollview  = null;
		if( gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
		{
			scrollview = UIMgr.Instance.transform.Find("UI Root/WorldDungeonUI/SandBag/Panel/ScrollView").gameObject;
		}
		else if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
		{
			// Battle mode needs the attacker's team to choose a panel, so a null attacker returns
			// here. An attacker without an Actor leaves scrollview null, and no line is added.
			if( attacker == null )
			{
				return;
			}

			Actor act = attacker.GetComponent<Actor>();
			if(act)
			{
				if( act.m_eTeam == E_TEAM.Blue )
				{
					scrollview = UIMgr.Instance.transform.Find("UI Root/BattleGameUI/SandBag/Panel/ScrollView").gameObject;
				}
				else
				{
					scrollview = UIMgr.Instance.transform.Find("UI Root/BattleGameUI/SandBag2/Panel/ScrollView").gameObject;
				}
			}

		}
		else
		{
			scrollview = UIMgr.Instance.transform.Find("UI Root/DungeonUI/SandBag/Panel/ScrollView").gameObject;
		}
		// The cast truncates toward zero, so 12.9 becomes 12.
		int _damage = (int)damage;
		if( scrollview != null )
		{
			string actor = "???";
			if( attacker != null )
			{
				Actor act = attacker.GetComponent<Actor>();
				// Component.name is the GameObject's name.
				actor = act.name;
			}
			string str = actor;
			// For example, attacker "A", damage 12.9, a critical hit and type 1 give
			// "A_12_cri_skill". A type outside 1 to 4 adds no suffix.
			str+="_"+_damage;
			if(cri){str+="_cri";}
			if(type==1){str+="_skill";}
			else if(type==2){str+="_add";}
			else if(type==3){str+="_buff1";}
			else if(type==4){str+="_buff2";}
			testScrollView scrobj = scrollview.GetComponent<testScrollView>();
			scrobj.AddString(str);
		}
	}
}
