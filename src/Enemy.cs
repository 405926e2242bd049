/*
 * Drives one monster as an Actor. Init reads its MonsterData, creates a PlayMaker AI object as a
 * child, collects its renderers, skills and passives, and computes its stats through CalcAbility.
 * Update then runs skill timers and buffs each frame and keeps the body on the ground. findtarget,
 * checktarget and movingproc pick a target, choose an attack range and walk a NavMesh path, and
 * they report back to the FSM through events such as MISS_PLAYER. OnDamage, OnSkillDameage,
 * OnAddDamage and the buff ticks in ApplyBuffStatus pass hits through GetDamageCalc or their own
 * formulas and lower m_hp. In RAIDBOSS and WORLDBOSS modes they also add to a shared damage tally,
 * and they send hit reaction events such as DOWN, KNOCKBACK and DIE. Init needs m_Data to be set,
 * because without it the method stops before stats are computed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

#region class 몬스터기본

/// <summary>
/// Summons, targeting, pathing and damage all share m_target, m_Attacker, m_searchtype and the
/// inherited buff list m_LstBuff, so a change to any of these touches several methods.
/// </summary>
public class Enemy :	Actor
{
	#region public 멤버

	/// <summary>
	/// In findtarget, WorldCheck accepts the nearest visible opponent at any distance, while
	/// LocalCheck drops it when it is farther than m_searchregion. Taking damage switches the enemy
	/// to WorldCheck, and RebirthReSet restores the value saved in m_searchtypebase.
	/// </summary>
	public enum SearchType
	{
		WorldCheck,
		LocalCheck,
	}

	protected GameObject		m_SummonRes;
	public int MaxSummon { get { return m_MaxSummon; } set { m_MaxSummon = value; } }
	/// <summary>
	/// GetCanUseSummonObject and GetCanUseSummonObjectCount index m_SummonObj from 0 to m_MaxSummon
	/// - 1, so the array must have at least this many slots whenever it is not null or empty.
	/// </summary>
	protected int				m_MaxSummon = 10;
	public GameObject SummonRes { get { return m_SummonRes; } set { m_SummonRes = value; } }
	protected GameObject[]		m_SummonObj;
	public GameObject[] SummonObj { get { return m_SummonObj; } set { m_SummonObj = value; } }
	/// <summary>
	/// Created in PrevInit.
	/// </summary>
	public Quaternion			m_turnto;
	public float				m_attackenddelay;
	public float attackenddelay { get { return m_attackenddelay; } set { m_attackenddelay = value; } }

	/// <summary>
	/// Mode currently in use by findtarget. Hits change it to WorldCheck for the rest of the fight.
	/// </summary>
	public SearchType			m_searchtype;
	public float				m_searchregion;
	public float searchregion { get { return m_searchregion; } set { m_searchregion = value; } }

	/// <summary>
	/// Two attack ranges read from the monster data in Init. A value of -1 marks a slot as unused,
	/// and checktarget skips it.
	/// </summary>
	public float[]				m_attackregion;
	public float[] attackregion { get { return m_attackregion; } set { m_attackregion = value; } }

	public string				m_name;
	public GameObject			m_target;
	public float				m_outlinesize;
	public PlayMakerFSM			m_ai;
	public int					m_attacktype;

	public int					m_MobDataID;

	private GameObject			m_effCome = null;
	public GameObject effCome { get { return m_effCome; } set { m_effCome = value; } }

	public MonsterData			m_Data;
	public bool					m_IsStart;
	public Vector3				m_CreatePos;

	public DieBody				m_diebody;
	public List<GameObject>		m_mesh;

	public float				m_fCurDelayRegeon = 0f;
	public float CurDelayRegeon { get { return m_fCurDelayRegeon; } set { m_fCurDelayRegeon = value; } }

	/// <summary>
	/// Init fills this array, then deactivates each collider's object and strips its
	/// EnemyAttackCollider and Rigidbody components.
	/// </summary>
	public EnemyAttackCollider[]	m_EnemyAttackCollider;

	/// <summary>
	/// Copy of m_searchtype taken in Init and written back by RebirthReSet, so a reused enemy
	/// returns to its authored search mode after a fight forced it to WorldCheck.
	/// </summary>
	public SearchType m_searchtypebase;

	/// <summary>
	/// One bossskill per valid skill id found in Init. Update adds Time.deltaTime to each one's
	/// currenttime, and ResetSkillValue sets them back to zero.
	/// </summary>
	public EnemySkilldata	m_skills = new EnemySkilldata();

	public List<MonsterPassiveSkillData>	m_lstPassiveSkill = new List<MonsterPassiveSkillData>();

	public MeshRenderer[] m_meshs;
	public SkinnedMeshRenderer[] m_skinmeshs;
	public float m_CurAttackWaitTime = 0f;

	private List<GameObject>	m_FindlstTarget = new List<GameObject>();

	/// <summary>
	/// GetMinDistanceSkillTargets and GetMaxDistanceSkillTargets scan this list and skip same-team
	/// entries.
	/// </summary>
	public List<Actor>	m_LstSkillTarget = new List<Actor>();


	protected int			m_nPassiveRebirthCurCnt = 0;
	public int PassiveRebirthCurCnt { get { return m_nPassiveRebirthCurCnt; } set { m_nPassiveRebirthCurCnt = value; } }

	/// <summary>
	/// In onColliderAttack the reach is m_attackregion[0] * m_ScaleAttackRange / 3 + 0.3. At the
	/// default of 3 this is simply m_attackregion[0] + 0.3; for example, a range of 2 reaches 2.3.
	/// </summary>
	public float m_ScaleAttackRange = 3f;
	public float m_MaxMoveRange = 30f;

	/// <summary>
	/// When true, findtarget ignores opponents whose eye point is hidden from this enemy's eye
	/// point.
	/// </summary>
	public bool				m_bCheckRacast = true;
	private RaycastHit		m_hit;

	/// <summary>
	/// Set to true when onFire launches a shot and when onColliderAttack finishes a melee swing.
	/// </summary>
	private bool			m_bBaseAttackComplete = false;
	public bool bBaseAttackComplete { get { return m_bBaseAttackComplete; } set { m_bBaseAttackComplete = value; } }
	public GameObject[] m_AvoidDir;
	public SphereCollider m_AvoidCheck;

	private BoxCollider		m_BoxCollider;

	public float			m_AttackedAddEffectPower;
	private float			m_CheckMoveTime;
	public bool				m_bSearchFightAlly;
	public float			m_SearchFightAllyDist = 10f;

	/// <summary>
	/// While avoidcharacter is true, movingproc returns at once and the enemy stops following its
	/// path. RebirthReSet clears both fields.
	/// </summary>
	public Transform		charactertoavoid;
	public bool				avoidcharacter;
	public Vector3			characteravoidPos;

	/// <summary>
	/// Spawn point for the relic, item and gold prefabs in DropObject.
	/// </summary>
	public Vector3			m_DropPosition;

	/// <summary>
	/// Brings a pooled enemy back for reuse. It drops targets, path, wait time and buffs, and it
	/// puts the team back to Red before CalcAbility runs, so stats are rebuilt without stale buffs.
	/// HP is then set to 30% of full when a P_Golian component exists (1000 full gives 300) and to
	/// full otherwise. InitSummonEnmey calls this on every summon.
	/// </summary>
	public void RebirthReSet()
	{
		avoidcharacter = false;
		charactertoavoid = null;

		m_target = null;
		m_Attacker = null;
		m_CurAttackWaitTime = 0f;
		m_searchtype = m_searchtypebase;
		// Clearing the path makes _path.corners empty. The next movingproc call then finds
		// _pathcount >= 0 and plans a fresh route.
		_path.ClearCorners();

		m_LstBuff.Clear();

		m_eTeam = E_TEAM.Red;

		CalcAbility();

		P_Golian golian = gameObject.GetComponent<P_Golian>();
		
		if(golian != null) 
		{
			m_hp = m_fullhp * 0.30f;	
		}
		else
		{
			m_hp = m_fullhp;	
		}
		m_mp = m_fullmp;
		m_IsStart = false;
		m_attacktype = 0;
		CurDelayRegeon = 0f;
	}
	/// <summary>
	/// Handles a ranged attack from an animation string "firepoint,effectname,speed". Empty fields
	/// are removed before indexing, so a blank field shifts the later ones left. If the named
	/// effect is missing, FireBall is spawned instead.
	/// </summary>
	void onFire(string fireparam)
	{
		bBaseAttackComplete = true;
		//firepoint,effectname,speed
		string[] param = fireparam.Split(",".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);

		Transform fromtr = BiUtil.FindChild(transform, param[0] );
		if( fromtr != null)
		{
			GameObject fire = BiSingleton<EffectMgr>.Instance.GetEffect( param[1] ,false);
			if(fire == null)	//없으면 기본 불렛 발사 이펙트
				fire = BiSingleton<EffectMgr>.Instance.GetEffect( "FireBall" ,false);

			// The shot is spawned at the fire point's position and rotation and moved to the
			// GoInDungeon layer.
			GameObject go = Instantiate( fire, fromtr.transform.position, fromtr.transform.rotation) as GameObject;
			go.layer = LayerMask.NameToLayer("GoInDungeon");

			// Equals fromtr.position - transform.position, the direction from the body's pivot out
			// through the fire point. The y part is dropped below, so the shot flies flat.
			Vector3 Dir =   -(transform.position - fromtr.transform.position).normalized;

			if( go.GetComponent<ShotObject>() == null)
				go.AddComponent<ShotObject>();	
			
			ShotObject shot = go.GetComponent<ShotObject>();
			shot.enabled = true;
			shot.m_dir = new Vector3( Dir.x, 0f, Dir.z);
			// Parsed with float.Parse, so a speed field that is not a number throws here after the
			// shot object already exists.
			shot.m_speed = float.Parse(param[2]);
			shot.crashtype = "Player";
			shot.goShotter = this.gameObject;

			// Weapon damage raised by the buff percentage. For example, 100 damage with a 20% rate
			// gives 120. The hit target goes through its own damage calculation elsewhere, not
			// here.
			shot.m_dameage = m_fWeaponDamage + (m_fWeaponDamage*m_fAddBuffWeaponDamageRate*0.01f);	//공격력 세팅
		}
	}

	//애니메이션 타격프레임에 의해 호출
	public void onColliderAttack(string attackparam)
	{
		// Called on a melee hit frame. With no target nothing happens and bBaseAttackComplete
		// stays false. Otherwise damage is rolled through the target's GetDamageCalc, including
		// the critical roll, and applied only if the target is within reach.
		if(m_target == null)
			return;

		bool bCritical = false;
		
		float Damage = m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f);
		float fFinalDamage = m_target.gameObject.GetComponent<Actor>().GetDamageCalc( Damage, ref bCritical, E_DAMAGE_TYPE.Physical, gameObject);
		float KnockDist = gameObject.GetComponent<Actor>().m_KnockDist;
		float DownPW = gameObject.GetComponent<Actor>().m_DownPw;

		Vector3 vDir = gameObject.transform.forward;
		
		EnemyAi	ai = m_ai.gameObject.GetComponent<EnemyAi>();

		// Distance is measured on the XZ plane only, so a height difference never puts a target
		// out of reach. With m_attackregion[0] = 2 and the default scale, a target 2.2 units away
		// is hit and one 2.5 units away is not.
		if(Vector3.Distance(new Vector3(transform.position.x , 0, transform.position.z),
			                                     new Vector3(m_target.gameObject.transform.position.x , 0, m_target.gameObject.transform.position.z)
								   )<=m_attackregion[0]*m_ScaleAttackRange/3 + 0.3f)
		{
			
          // Knockback and down power come from this enemy's own stats, which CalcAbility sets from
          // the knockbackDist and downPower entries. The direction is this enemy's facing.
          m_target.gameObject.GetComponent<Actor>().OnDamage( fFinalDamage, bCritical, KnockDist, DownPW, vDir,  gameObject );
		}
		bBaseAttackComplete = true;
	}
	#endregion

	/// <summary>
	/// Destroys every spawned summon before dropping both references, so the summons do not outlive
	/// their owner through this array.
	/// </summary>
	protected override void Quit()
	{
		base.Quit();

		if(m_SummonObj != null)
		{
			for(int i = 0; i < m_SummonObj.Length; i++)
			{
				Destroy(m_SummonObj[i]);
			}
		}
		m_SummonRes = null;
		m_SummonObj = null;
	}

	private bool			m_IsLoadComplete = false;
	public bool IsLoadComplete { get { return m_IsLoadComplete; } set { m_IsLoadComplete = value; } }
	//=============================================================
	public NavMeshPath		_path;
	public int				_pathcount;
	//=============================================================
	// 최초에 한번 호출합니다.
	public override void PrevInit() 
	{

		// AlwaysAnimate keeps the animation, and so its hit-frame calls, running while the enemy
		// is off screen.
		base.PrevInit();

		if(animation != null)
			animation.cullingType = AnimationCullingType.AlwaysAnimate;

		// movingproc reads _path.corners, so this allocation must happen before the first movement
		// call.
		_path = new NavMeshPath();
		_pathcount = 0;

		m_turnto = new Quaternion();

	}

	/// <summary>
	/// Boss-grade monsters ignore recovery effects entirely. Every other grade uses the Actor
	/// handling.
	/// </summary>
	public override void CheckRecoverySkill(E_SKILL_EFFECT_TYPE[] eEffectType, float[] nEffectLifeTime, float[] nEffectValue)
	{
		if(m_Data.eGrade == E_ENEMY_GRADE.Boss)
		{
			return;
		}
		base.CheckRecoverySkill(eEffectType, nEffectLifeTime, nEffectValue);
	}
	//초기화 하자.
	//-------------------------------------------------------------
	public override void Init()
	{

		float StartTime = Time.realtimeSinceStartup;

		// Init runs in this order: defaults, data ranges, AI object, the early return without
		// data, boss setup, stats, renderer and collider collection, animation cache, skills,
		// passives, and finally base.Init. IsLoadComplete becomes true only if the method gets
		// past the m_Data check.
		m_IsStart = false;

		//디폴트 설정
		setcolor(Color.black);
		// Both ranges start at -1, so checktarget finds no range and returns 0 when m_Data is
		// null.
		m_attackregion = new float[]{-1f,-1f};
		if(m_Data != null)
		{
			m_attackenddelay = m_Data.eEneymyStat[(int)MonsterStruct.attackenddelay];
			m_name = m_Data.name;
			m_searchregion = m_Data.eEneymyStat[(int)MonsterStruct.visual];
			m_attackregion[0] = m_Data.eEneymyStat[(int)MonsterStruct.attackregion1];
			m_attackregion[1] = m_Data.eEneymyStat[(int)MonsterStruct.attackregion2];
			m_searchregion = m_Data.eEneymyStat[(int)MonsterStruct.visual];
		}

		GameObject Go = null;
		GameObject ai = null;

		string[] param = new string[]{"(Clone)"};
		string[] namestr = this.gameObject.name.Split(param, StringSplitOptions.RemoveEmptyEntries);

		// Uses the AI prefab held by gamemanager when there is one, or loads EnemyAi from
		// Resources. Either way, the copy is parented to this enemy below so it moves with it.
		Go = gamemanager.Instance.m_ResEnemyAi;

		if(Go != null)
		{
			ai = Instantiate(Go, transform.position, Quaternion.identity) as GameObject;
			ai.layer = LayerMask.NameToLayer("Enemy");
		}
		else
		{

			GameObject enemyai = Resources.Load("EnemyAi") as GameObject;
           
			ai = Instantiate(enemyai) as GameObject;
			ai.layer = LayerMask.NameToLayer("Enemy");
		}

		ai.transform.parent = this.gameObject.transform;

		m_ai = ai.GetComponent<PlayMakerFSM>();

		// HP starts at zero. When m_Data is null the method returns here, leaving HP at 0, stats
		// not computed and base.Init not called.
		m_fullhp = 0f;
		m_hp = m_fullhp;

		if(m_Data == null)
		{
			return;
		}

		// 보스면 피없애고 상태이상 면역
		if (m_Data.eGrade == E_ENEMY_GRADE.Boss)
		{
			// NoDamageMotion makes OnDamage and OnSkillDameage skip every hit reaction event. The
			// boss also loses its overhead HP bar.
			base.AddActorState( E_ACTOR_STATE.NoDamageMotion );

			Destroy(m_HpUI);
			m_HpUI = null;
		}

		m_LstBuff.Clear();

		m_eTeam = E_TEAM.Red;

		// Stats are computed after the buff list is cleared, so no leftover buff changes the
		// starting numbers. HP is then filled to the result.
		CalcAbility();

		m_hp = m_fullhp;

		gameObject.layer = LayerMask.NameToLayer("Enemy");

		// Collects every object that holds a skinned or plain mesh renderer. InitSummonEnmey
		// reactivates these after hiding the corpse.
		m_mesh = new List<GameObject>();

		SkinnedMeshRenderer[] smr = GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer it in smr)
		{
			m_mesh.Add(it.gameObject);
		}

		MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer it in mr)
		{
			m_mesh.Add(it.gameObject);
		}

		m_EnemyAttackCollider = GetComponentsInChildren<EnemyAttackCollider>();
		foreach(EnemyAttackCollider it in m_EnemyAttackCollider)
		{
			it.gameObject.SetActive(false);

			if(it.GetComponent<EnemyAttackCollider>() != null)
				Destroy(it.GetComponent<EnemyAttackCollider>());
			if(it.GetComponent<Rigidbody>() != null)
				Destroy(it.GetComponent<Rigidbody>());
		}

		// Saves the authored search mode so RebirthReSet can restore it.
		m_searchtypebase = m_searchtype;

		if(EyeTm == null)
			EyeTm = BiUtil.FindChild(transform, "Eye");

		this.gameObject.tag = "Enemy";

		m_BoxCollider= GetComponent<BoxCollider>();
		
		Destroy(m_BoxCollider);
		this.gameObject.tag = "Enemy";
		
		// Caches the animation states once so GetAnimationName can do case-insensitive lookups.
		foreach(AnimationState animstate in animation)
		{
			m_lstAnimationState.Add(animstate);
		}

		// Reads up to five skill ids and skips any with no data. Outside WORLDBOSS mode each
		// skill's timer starts at its runvalue; in WORLDBOSS it starts at the default. Dungeon
		// mode also adds one TestEnemySkillInfo child per skill.
		for(int i=0 ; i<5 ; i++)
		{
			MobSkillData skilldata = DataLoader.m_MonsterSkillDataList.GetData(m_Data.skillid[i]);
			if(skilldata == null)
				continue;
			
			bossskill bskill = new bossskill();
			bskill.mobskilldata = skilldata;
			if(gamemanager.Instance.m_eGameMode != E_GAME_MODE.WORLDBOSS)
			{
				bskill.currenttime = skilldata.runvalue;
			}

			m_skills.skilldatas.Add(bskill);

			if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.DUNGEON)
			{
				GameObject tmpSkillDataInfo = new GameObject();
				tmpSkillDataInfo.AddComponent<TestEnemySkillInfo>();
				tmpSkillDataInfo.GetComponent<TestEnemySkillInfo>().SetData(skilldata);	//테스트 데이터삽입
				tmpSkillDataInfo.name = string.Format("TestEnemySkillInfo{0}",i);
				tmpSkillDataInfo.transform.parent = transform;
			}
			
		}

		HudTextPivot = transform.FindChild("HUD");

		m_ScaleAttackRange = 3f;	//각 몹들의 기본공격.
	
		// Passive ids with no data are skipped, so m_lstPassiveSkill holds only passives that
		// resolved.
		for(int i=0 ; i<m_Data.PassiveSkill.Length ; i++)
		{
			MonsterPassiveSkillData data = DataLoader.m_MonsterPassiveSkillDataList.GetData(m_Data.PassiveSkill[i]);

			if(data != null)
				m_lstPassiveSkill.Add(data);
		}

		m_outlinesize = 0.025f;

		EffectChild ec = GetComponent<EffectChild>();

		BiUtil.LayerChange(transform, "Enemy");
		SetTeam(E_TEAM.Red);
		
		// The shadow object stays off, and SimpleShadowSet does nothing for enemies, so it is
		// never turned back on through that path.
		m_shadow.SetActive(false);

		// Set before base.Init, so anything base.Init triggers already sees the enemy as loaded.
		m_IsLoadComplete = true;
		base.Init();
	}

	public override void SimpleShadowSet(bool sflag)
	{
		return;
	}

	/// <summary>
	/// Creates the arrival effect only once per enemy. It is a hidden child placed at the enemy's
	/// position.
	/// </summary>
	public override void LoadEffect()
	{
		if(m_effCome == null)
		{
			GameObject go1 = gamemanager.Instance.EffMobComing;
			
			if(go1 != null)
			{
				m_effCome = (GameObject)Instantiate(go1);
				m_effCome.layer = LayerMask.NameToLayer("GoInDungeon");
				m_effCome.transform.position = transform.position;
				m_effCome.transform.parent = transform;
				m_effCome.SetActive(false);
			}
		}

		base.LoadEffect();
	}
	/// <summary>
	/// Picks the nearest living opponent on the XZ plane, skipping same-team and inactive actors.
	/// When m_bCheckRacast is set, it also skips opponents whose eye point is blocked by the listed
	/// layers or where either eye transform is missing. In LocalCheck mode, a winner beyond
	/// m_searchregion is dropped. If nothing is left, the last attacker is returned without any
	/// team, sight or range check.
	/// </summary>
	public GameObject findtarget()
	{
		float dist_temp = 0f;
		bool bfirstfound = true;

		GameObject Target = null;

		List<Actor> lstActor = BiSingleton< ZoneMng >.Instance.GetAllActor(true);

		for(int i=0 ; i<lstActor.Count ; i++)
		{
			if(lstActor[i].m_eTeam == m_eTeam)
				continue;

			GameObject go = lstActor[i].gameObject; 
			
			if(go == null || go.activeInHierarchy == false)
				continue;

			if(m_bCheckRacast == true)
			{
				// The sight line is blocked by the layers that block a dash (ground, zone gates, walls, terrain).
				LayerMask layermask =  1 << LayerMask.NameToLayer("GROUND") | 1 << LayerMask.NameToLayer("ZoneBlock") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("Terrain");

				if(EyeTm == null)
					continue;
				
				if(go.GetComponent<Actor>().EyeTm == null)
					continue;

				// The linecast runs from this enemy's eye to the candidate's eye, so a wall
				// between them hides the candidate even when their feet are in the open.
				if( Physics.Linecast( EyeTm.position, go.GetComponent<Actor>().EyeTm.position, out m_hit, layermask ) ) // 위치와 ,  위치사이에 장애물이 있으면
				{
					continue;
				}
			}
		
			float X, Z, distance;

			// The first candidate that survives the filters becomes the current best. Later
			// candidates replace it only when strictly closer, so on a tie the earlier one in the
			// list wins.
			if(bfirstfound == true)
			{
				X = transform.position.x - go.transform.position.x;
				Z = transform.position.z - go.transform.position.z;
				
				dist_temp = distance = Mathf.Sqrt(X*X + Z*Z);
				
				bfirstfound = false;
				Target = go;
			}
			else
			{
				X = transform.position.x - go.transform.position.x;
				Z = transform.position.z - go.transform.position.z;
				
				distance = Mathf.Sqrt(X*X + Z*Z);
				
				if(distance < dist_temp)
				{
					Target = go;
					dist_temp = distance;
				}
			}
		}

		// When nothing was found, dist_temp is still 0, so this check passes and Target stays
		// null. For example, with a search region of 8, a nearest opponent at 12 is rejected and
		// one at 5 is kept.
		if(m_searchtype == SearchType.LocalCheck)
		{
			if(dist_temp > m_searchregion)
			{
				Target = null;
			}
		}

		if(Target == null && m_Attacker != null)
		{
			Target =  m_Attacker;
		}
		return Target;
	}
	/// <summary>
	/// Returns the 1-based index of the first attack range strictly larger than the horizontal
	/// distance to the target, or 0 when there is no target or no range fits. With ranges {2, 5}: a
	/// distance of 1 returns 1, a distance of 3 returns 2, and a distance of 6 returns 0.
	/// </summary>
	public int checktarget()
	{
		if(m_target == null)
		{
			return 0;
		}

		float X, Z, distance;
		X = transform.position.x - m_target.transform.position.x;
		Z = transform.position.z - m_target.transform.position.z;;
		distance = Mathf.Sqrt(X*X + Z*Z);;	

		for(int i=0; i<m_attackregion.Length; i++)
		{
			if(m_attackregion[i] == -1f)
				continue;

			if(m_attackregion[i] > distance)
				return (i+1);
		}

		return 0;
	}
	//-------------------------------------------------------------

	private IEnumerator DamageColor()
	{
		// Tints the body to 60% white for 0.1 seconds, then goes back to BodyColor. Overlapping
		// hits start separate coroutines, and each one restores the color when it ends.
		setcolor(Color.white*0.6f);
		yield return new WaitForSeconds(0.1f);
		setcolor(BodyColor);		
	}

	public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
	{
		// The dodge roll comes before the game-state and invulnerability checks, so a Miss can
		// appear even on a hit that would otherwise be ignored.
		bool bDodgeHud = checkDodge(goAttacker);

		if(bDodgeHud == true)
		{
			ShowMiss();
			return;
		}

		if(DungeonManager.m_eGameState >= E_GAME_STATE.End)
			return;

		if(IsActorState(E_ACTOR_STATE.NoDamage))
			return;

		if(IsActorState(E_ACTOR_STATE.invisible))
			return;

		if(IsActorState(E_ACTOR_STATE.Death))
			return;
		
		// A body whose AI is already in its Die state takes no more hits.
		if(m_ai.ActiveStateName.CompareTo("Die") == 0)
			return;

		if(goAttacker == null)
			return;

		StartCoroutine(DamageColor());

		// The attacker becomes m_Attacker, and so the fallback target in findtarget, only if it is
		// an Actor that is not in the NoDamage state.
		if( goAttacker.GetComponent<Actor>() != null)		//때린놈이 NoDamage키값을 가지면 타겟변경하지 않음 (위자드 알터)
		if(goAttacker.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.NoDamage) == false)
			m_Attacker = goAttacker;

		m_searchtype = SearchType.WorldCheck;

		m_vAttackerForward = goAttacker.transform.forward;
		// Incoming knockback distance minus this monster's knockback resistance stat.
		m_AttackerKnockDist = fKockDist - m_Data.eEneymyStat[(int)MonsterStruct.knockBackResi];
		
		// Down power builds up across hits until it reaches the downResi stat, which triggers DOWN
		// further below.
		m_Downdameage += fKnockDown;
		
		// Berserkers get 15 mana back per hit on an enemy, Hunters 5, and other jobs none.
		if(goAttacker.GetComponent<Player>() != null)
		{
			if(goAttacker.GetComponent< Player >().player == gamemanager.Job_Type.IS_JOB_BERSERKER)
			{
				goAttacker.GetComponent<Player>().SetAddMp(15);
			}
			else if(goAttacker.GetComponent<Player>().player == gamemanager.Job_Type.IS_JOB_HUNTER)
			{
				goAttacker.GetComponent<Player>().SetAddMp(5);
			}
		}

		HitSoundPlay(goAttacker);
		DamageEffect(bCritical, goAttacker.transform.position);
		
		if(fDamage < 0)
			fDamage = 0f;

		// Random.Range with floats gives a cut of up to 20%, so 100 damage lands somewhere between
		// 80 and 100.
		float Temp = UnityEngine.Random.Range(-fDamage * 0.2f, 0);

		fDamage += Temp;

		if(goAttacker.GetComponent<Actor>() != null)
		{
			// Damage changes by 5% per level of difference, limited to ±80%. An attacker at level
			// 12 against level 10 deals 10% more (100 becomes 110). Twenty levels below would be
			// -100%, limited to -80%, so 100 becomes 20.
			float ret = (goAttacker.GetComponent<Actor>().m_Level - this.m_Level) *5;

			if( ret > 80.0f)
			{
				ret = 80.0f;
			}else if(ret < -80.0f)
			{
				ret = -80.0f;
			}

			fDamage += fDamage * ret*0.01f;
		}
		
		if(TestManager.Instance.m_UsigCheat)
			bShowDamageHud = true;

		if(bShowDamageHud)
		{
			if(bCritical)
				DamageHud(bCritical,fDamage,putnum.PutnumType.CriticalSkillHitType);
			else DamageHud(bCritical,fDamage,putnum.PutnumType.SkillHitType);
		}

		if(bCritical)
			BiSingleton<CameraMgr>.Instance.Shake(1);
		else
			BiSingleton<CameraMgr>.Instance.Shake(0);

		// In both boss modes every hit adds its damage, truncated to int, to the shared raid
		// tally. Boss-grade monsters do not lose HP there; other grades do.
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS || gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
		{
			gamemanager.Instance.m_RaidBossHitDamage += (int)fDamage;

			if(m_Data.eGrade != E_ENEMY_GRADE.Boss)
			{
				m_hp -= fDamage;
			}

			gamemanager.Instance.UpdateStatsData(fDamage, goAttacker);


			if(TestManager.Instance.m_SandBag)
			{
				TestManager.Instance.AddSandbagData(fDamage, goAttacker, bCritical, 0);
			}

		}
		else
		{
			m_hp -= fDamage;

			gamemanager.Instance.UpdateStatsData(fDamage, goAttacker);

			// In sandbag mode HP is refilled after each hit, so the target never dies while damage
			// records keep coming in.
			if(TestManager.Instance.m_SandBag)
			{
				m_hp = m_fullhp;
				TestManager.Instance.AddSandbagData(fDamage, goAttacker, bCritical, 0);
			}
		}
		

      // Lifesteal heals the attacker by damage times its rate, up to full HP, and only while the
      // attacker is alive. For example, 200 damage at 0.05 heals 10.
      if(goAttacker.GetComponent<Player>() != null)
        if(goAttacker.GetComponent<Player>().m_BloodSuckingCaseHit>0.0f)
        {
			
           float fHealation = fDamage * goAttacker.GetComponent<Player>().m_BloodSuckingCaseHit;
			if( goAttacker.GetComponent<Player>().m_hp>0.0f && 
				goAttacker.GetComponent<Player>().IsActorState(E_ACTOR_STATE.Death) == false )
			{
				goAttacker.GetComponent<Player>().m_hp += fHealation;
				if(goAttacker.GetComponent<Player>().m_hp > goAttacker.GetComponent<Player>().m_fullhp)
				goAttacker.GetComponent<Player>().m_hp = goAttacker.GetComponent<Player>().m_fullhp;
				goAttacker.GetComponent<Player>().RefreshUIHp();

				goAttacker.GetComponent<Player>().CreateHud(fHealation, putnum.PutnumType.HealType);
			}
        }

		if(m_hp <= 0.0f)
			m_hp = 0.0f;

		// Only the first matching reaction is sent. DOWN fires when stored down power reaches
		// downResi, and the store then resets. Otherwise the integer roll Range(0,100) gives 0 to
		// 99, and a result of 10 or less (11 of 100 values) sends KNOCKBACK. Otherwise DAMEAGE is
		// sent while HP is above zero and a hit01 animation exists.
		if(IsActorState(E_ACTOR_STATE.NoDamageMotion) == false)
		{
			if(m_Downdameage >= m_Data.eEneymyStat[(int)MonsterStruct.downResi])
			{
				m_Downdameage = 0;
				m_ai.SendEvent("DOWN");
			}
			else if(UnityEngine.Random.Range(0,100) <= 10)
			{
				m_ai.SendEvent("KNOCKBACK");
			}
			else if(m_hp > 0 && UnityEngine.Random.Range(0,100) < 200 && GetAnimationName("hit01") != null)
			{
				m_ai.SendEvent("DAMEAGE");
			}
		}

		// On death the attacker is told of the kill first. Then every KillDecCoolTime buff on this
		// enemy passes its skill id and value to the Pet that applied it, and DIE is sent last. A
		// DOWN or KNOCKBACK from above may already have gone out in the same call.
		if(m_hp <= 0.0f)
		{
			if(goAttacker.GetComponent<Actor>())
			{
				goAttacker.GetComponent<Actor>().onTargetKill();
			}

			for(int i=0 ; i < m_LstBuff.Count ; i++)
			{
				if(m_LstBuff[i].eType == E_BUFF_TYPE.KillDecCoolTime)
				{
					// Assumes the buff's attacker holds a Pet component. The same check later in
					// ApplyBuffStatus tests for null before calling.
					m_LstBuff[i].goAttacker.GetComponent<Pet>().SetSkillEnable( m_LstBuff[i].nSkillID, m_LstBuff[i].fSkillVal);
				}
			}
			m_ai.SendEvent("DIE");
		}
	
		//주변에 피해주기
		if(IsPassive(E_MONSTER_PASSIVE.CountAttack) == true)
		{
			MonsterPassiveSkillData passive = GetPassiveSkill(E_MONSTER_PASSIVE.CountAttack); 
			
			List<Actor> lstActor = BiSingleton< ZoneMng >.Instance.GetAllActor(true);
			for(int i=0 ; i<lstActor.Count ; i++)
			{
				Actor		actor = lstActor[i];

				if(actor.m_eTeam == m_eTeam)
					continue;
			
				if(lstActor[i].gameObject.activeInHierarchy == false)
					continue;
				
				if( Vector3.Distance(transform.position, actor.transform.position) < passive.BuffArea) //배틀영역
				{
					bool bCheckCritical = false;
	
					float fCountDamage = m_fWeaponDamage * passive.BuffValue * 0.01f;
					fCountDamage = actor.GetDamageCalc( fCountDamage, ref bCheckCritical, (E_DAMAGE_TYPE)passive.DamageType, gameObject);
					actor.OnDamage(fCountDamage, bCheckCritical, 0,0, gameObject.transform.forward, gameObject, false);
				}
			}
		}
		UpdateUI();
	}

	/// <summary>
	/// Adds Time.deltaTime to the buff's tick timer. When the timer passes fGapTime, it resets to
	/// zero and the effect fires once. Several effects grow their value by fSkillValBase on each
	/// tick.
	/// </summary>
	public override void ApplyBuffStatus(int nIndex)
	{
		BUFF_STATUS buff = m_LstBuff[nIndex];

		switch(buff.eType)
		{
		case E_BUFF_TYPE.WeaponDamageSec:
			{
				buff.fGapTimeCheck += Time.deltaTime;
				if( buff.fGapTimeCheck > buff.fGapTime )
				{
					buff.fGapTimeCheck = 0f;
					// The value added here ramps up. With fSkillVal and fSkillValBase both 5, the
					// ticks add 5, 10, then 15, for totals of 5, 15 and 30. CalcAbility reassigns
					// m_fAddBuffWeaponDamageRate, so any later recomputation drops this running
					// total. The DefenceSec case below works the same way on m_fDefence.
					m_fAddBuffWeaponDamageRate += buff.fSkillVal;
					buff.fSkillVal += buff.fSkillValBase;
				}
			}
			break;

		case E_BUFF_TYPE.DefenceSec:
			{
				buff.fGapTimeCheck += Time.deltaTime;
				if( buff.fGapTimeCheck > buff.fGapTime )
				{
					buff.fGapTimeCheck = 0f;
					m_fDefence += buff.fSkillVal;
					buff.fSkillVal += buff.fSkillValBase;
				}
				
			}
			break;

		case E_BUFF_TYPE.RecoveryHpPerSecond:
			{
				buff.fGapTimeCheck += Time.deltaTime;
				
				if( buff.fGapTimeCheck > buff.fGapTime )
				{
					buff.fGapTimeCheck = 0f;
					
					// Healing is a percentage of current HP, not full HP. At 400 HP with a value
					// of 5 it heals 20. The heal number is shown even when the alive check below
					// then skips the heal.
					CreateHud(m_hp * (buff.fSkillVal) * 0.01f, putnum.PutnumType.HealType);

					if(m_hp > 0.0f &&  IsActorState(E_ACTOR_STATE.Death) == false)
					{
						m_hp += m_hp * (buff.fSkillVal) * 0.01f; 
						if(m_hp >= m_fullhp)
							m_hp = m_fullhp;
						RefreshUIHp();
					}
				}
			}
			break;

		case E_BUFF_TYPE.WeapnDamagePercentPerSec:
			{
				buff.fGapTimeCheck += Time.deltaTime;
				
				if( buff.fGapTimeCheck > buff.fGapTime )
				{
					buff.fGapTimeCheck = 0f;
					// Leaves the switch without doing damage when the source object is gone, but
					// the timer has already been reset.
					if(buff.goAttacker == null)
						break;
					
					// The base damage is fSkillValExt times fSkillVal percent. It then goes
					// through this enemy's GetDamageCalc with the buff's damage type and source,
					// as a direct hit would.
					float fDamage = buff.fSkillValExt * (buff.fSkillVal) * 0.01f;
					
					bool bCritical = false;
					fDamage = GetDamageCalc(fDamage, ref bCritical, buff.eDamageType, buff.goAttacker);

					if(buff.goAttacker != null && buff.goAttacker.GetComponent< Actor >() != null)
					{
						float value = 0.0f;
	
							for(int i=0 ; i<buff.goAttacker.GetComponent< Actor >().m_LstBuff.Count ; i++)
							{
								if(buff.goAttacker.GetComponent< Actor >().m_LstBuff[i].eType == E_BUFF_TYPE.TargetHpPercentAddDamage)
								{
									// Each TargetHpPercentAddDamage buff on the source adds its
									// value as a percentage while this enemy is below half HP.
									if(m_hp/m_fullhp < 0.5)
									{
										value += buff.goAttacker.GetComponent< Actor >().m_LstBuff[i].fSkillVal;
									}
								}
							}
						
						if(value > 0.0f)
						{
							fDamage += fDamage*value*0.01f;
						}
					}

					if(buff.goAttacker.GetComponent< Actor >() != null)
					{
						float ret = (buff.goAttacker.GetComponent< Actor >().m_Level - this.m_Level) *5;

						if( ret > 80.0f)
						{
							ret = 80.0f;
						}else if(ret < -80.0f)
						{
							ret = -80.0f;
						}

						fDamage += fDamage * ret*0.01f;
					}

					// Damage numbers for a Blue-team actor use the DemageType style. Other teams
					// use the critical or default hit style.
					if(m_eTeam == E_TEAM.Blue)
						CreateHud(-fDamage, putnum.PutnumType.DemageType);
					else
					{
						if(bCritical)
							CreateHud(-fDamage, putnum.PutnumType.CriticalSkillHitType);
						else
							CreateHud(-fDamage, putnum.PutnumType.Default);
					}
					
					if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS || gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
					{
						gamemanager.Instance.m_RaidBossHitDamage += (int)fDamage;

						if(m_Data.eGrade != E_ENEMY_GRADE.Boss)
						{
							m_hp -= fDamage;
						}

						gamemanager.Instance.UpdateStatsData(fDamage, buff.goAttacker);

						if(TestManager.Instance.m_SandBag)
						{
							TestManager.Instance.AddSandbagData(fDamage, buff.goAttacker, bCritical, 3);
						}
					}
					else
					{
						m_hp -= fDamage;

						gamemanager.Instance.UpdateStatsData(fDamage, buff.goAttacker);

						if(TestManager.Instance.m_SandBag)
						{
							m_hp = m_fullhp;
							TestManager.Instance.AddSandbagData(fDamage, buff.goAttacker, bCritical, 3);
						}
					}
					
					RefreshUIHp();
				}
			}
			break;

		case E_BUFF_TYPE.DamageMyHpRatePerThreeSec:
			{
				buff.fGapTimeCheck += Time.deltaTime;
				
				if( buff.fGapTimeCheck > buff.fGapTime )
				{
					buff.fGapTimeCheck = 0f;

					// Damage is a percentage of current HP and grows by fSkillValBase each tick.
					// At 1000 HP with a value of 2, the first tick deals 20. Once HP reaches zero
					// the tick does nothing, and the value stops growing.
					float fDamage = m_hp * (buff.fSkillVal) * 0.01f;
					
					if(fDamage > 0.0f)
					{
						if(m_eTeam == E_TEAM.Blue)
							CreateHud(-fDamage, putnum.PutnumType.DemageType);
						else
							CreateHud(-fDamage, putnum.PutnumType.Default);

						if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS || gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
						{
							gamemanager.Instance.m_RaidBossHitDamage += (int)fDamage;

							if(m_Data.eGrade != E_ENEMY_GRADE.Boss)
							{
								m_hp -= fDamage;
							}
							
							gamemanager.Instance.UpdateStatsData(fDamage, buff.goAttacker);

							if(TestManager.Instance.m_SandBag)
							{
								TestManager.Instance.AddSandbagData(fDamage, buff.goAttacker, false, 4);
							}
						}
						else
						{
							m_hp -= fDamage;

							gamemanager.Instance.UpdateStatsData(fDamage, buff.goAttacker);

							if(TestManager.Instance.m_SandBag)
							{
								m_hp = m_fullhp;
								TestManager.Instance.AddSandbagData(fDamage, buff.goAttacker, false, 4);
							}
						}
						
						buff.fSkillVal += buff.fSkillValBase;
						
						RefreshUIHp();
					}
					
				}
			}
			break;
		}

		// 몬스터의 피가 깍여서 죽으면..
		if( m_hp <= 0.0f && (IsBuff(E_BUFF_TYPE.KillDecCoolTime)))
		{
			BUFF_STATUS tempBuff = GetBuff(E_BUFF_TYPE.KillDecCoolTime);
			Pet pPet = tempBuff.goAttacker.GetComponent<Pet>();
			if( pPet != null)
				pPet.SetSkillEnable( tempBuff.nSkillID, tempBuff.fSkillVal);
		}
	}

	/// <summary>
	/// Shows the damage number half a second after the hit it belongs to.
	/// </summary>
	private IEnumerator DelayDamageHud(float fDamage)
	{
		yield return new WaitForSeconds(0.5f);
		DamageHud(false, fDamage, putnum.PutnumType.DemageType);
	}

	/// <summary>
	/// Applies extra damage with no defense step and no random spread, and shows its number after
	/// 0.5 seconds. In boss modes only boss-grade monsters add to the raid tally, and since they
	/// are bosses their HP is kept. Non-bosses lose HP there as in normal modes. HP is floored at
	/// 0, and no FSM event is sent.
	/// </summary>
	public override void OnAddDamage(float fDamage, GameObject attacker)
	{
		bool bCritical = false;

		if(bCritical)
		{
			fDamage *= 0.5f;
		}

		StartCoroutine(DelayDamageHud(fDamage));

		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS || gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
		{
			if(m_Data.eGrade == E_ENEMY_GRADE.Boss)
			{
				gamemanager.Instance.m_RaidBossHitDamage += (int)fDamage;

				if(m_Data.eGrade != E_ENEMY_GRADE.Boss)
				{
					m_hp -= fDamage;
				}

				gamemanager.Instance.UpdateStatsData(fDamage, attacker);

				if(TestManager.Instance.m_SandBag)
				{
					TestManager.Instance.AddSandbagData(fDamage, attacker, false, 2);
				}
			}
			else
			{	
				m_hp -= fDamage;

				gamemanager.Instance.UpdateStatsData(fDamage, attacker);

				if(TestManager.Instance.m_SandBag)
				{
					m_hp = m_fullhp;
					TestManager.Instance.AddSandbagData(fDamage, attacker, false, 2);
				}
			}
		}
		else
		{
			m_hp -= fDamage;

			gamemanager.Instance.UpdateStatsData(fDamage, attacker);

			if(TestManager.Instance.m_SandBag)
			{
				m_hp = m_fullhp;
				TestManager.Instance.AddSandbagData(fDamage, attacker, false, 2);
			}
		}
		
		if(m_hp <= 0.0f)
		{
			m_hp = 0.0f;
		}
	}
	// 스킬 데미지 처리
	public override void OnSkillDameage(SkillDamageInfo cSkillDamageInfo, bool useeffect = true, bool useShake = true)
	{
		// Handles skill hits. After the same guards as OnDamage, the order is: remember the
		// shooter, clamp to non-negative, add the low-HP bonus, apply buffs, add ±10% spread,
		// scale by level, run recovery and hit/kill skill checks, show the number, lower HP, apply
		// lifesteal, report the kill, then send reactions and push back.
		if(DungeonManager.m_eGameState >= E_GAME_STATE.End)
			return;

		if(IsActorState(E_ACTOR_STATE.NoDamage))
			return;

		if(IsActorState(E_ACTOR_STATE.invisible))
			return;

		if(IsActorState(E_ACTOR_STATE.Death))
			return;
		
		if(m_ai.ActiveStateName.CompareTo("Die") == 0)
			return;

		// A skill never damages the enemy that cast it.
		if(this.gameObject == cSkillDamageInfo.goShotter)
			return;

		if(cSkillDamageInfo == null)
			return;

		// Unlike OnDamage, the shooter always becomes m_Attacker, whatever its state. The shooter
		// must have an Actor component, because the lines below read its knockback distance, buffs
		// and level.
		m_Attacker = cSkillDamageInfo.goShotter;
		m_searchtype = SearchType.WorldCheck;	

		m_vAttackerForward = cSkillDamageInfo.goShotter.transform.forward;
		m_AttackerKnockDist = cSkillDamageInfo.goShotter.GetComponent<Actor>().m_KnockDist - m_Data.eEneymyStat[(int)MonsterStruct.knockBackResi];
		float fDamage = cSkillDamageInfo.Damage;

		if(fDamage < 0)
		{
			fDamage = 0f;
		}

		// 타겟 HP 50 이하 데미지 증가
		{
			// Each TargetHpPercentAddDamage buff on the shooter adds its value while this enemy is
			// below half HP. At 400/1000 HP, buffs of 10 and 20 raise 100 damage to 130.
			float value = 0.0f;
			
			for(int i=0 ; i<cSkillDamageInfo.goShotter.GetComponent< Actor >().m_LstBuff.Count ; i++)
			{
				if(cSkillDamageInfo.goShotter.GetComponent< Actor >().m_LstBuff[i].eType == E_BUFF_TYPE.TargetHpPercentAddDamage)
				{
					if(m_hp/m_fullhp < 0.5)
					{
						value += cSkillDamageInfo.goShotter.GetComponent< Actor >().m_LstBuff[i].fSkillVal;
					}
				}
			}
			
			if(value > 0.0f)
			{
				fDamage += fDamage*value*0.01f;
			}
		}
		//버프 체크.
		CheckBuff(cSkillDamageInfo);

		// Symmetric spread of ±10%, so 100 becomes a value between 90 and 110.
		float Temp = UnityEngine.Random.Range(-fDamage * 0.1f, fDamage * 0.1f);

		fDamage += Temp;


		float ret = (cSkillDamageInfo.goShotter.GetComponent<Actor>().m_Level - this.m_Level) *5;

		if( ret > 80.0f)
		{
			ret = 80.0f;
		}else if(ret < -80.0f)
		{
			ret = -80.0f;
		}

		fDamage += fDamage * ret*0.01f;
		// 회복스킬 처리
       	if(cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam == m_eTeam)
		{
			CheckRecoverySkill(cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue);
		}

		// 데미지를 받았을때 스킬 처리.
		CheckSkillByHit(fDamage,cSkillDamageInfo.skillid, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue, cSkillDamageInfo.goShotter);
		
		// 킬 스킬 처리.
		CheckSkillByKill(fDamage, cSkillDamageInfo.skillid, cSkillDamageInfo.eEffectType, cSkillDamageInfo.nEffectLifeTime, cSkillDamageInfo.nEffectValue, cSkillDamageInfo.goShotter);
	
		if(useeffect)
			DamageEffectBySkillType(cSkillDamageInfo.DamageType);

		if(cSkillDamageInfo.bCritical)
		{
			DamageHud(cSkillDamageInfo.bCritical,fDamage,putnum.PutnumType.CriticalSkillHitType);
			if(useShake)
				BiSingleton<CameraMgr>.Instance.Shake(2);
		}
		else
		{
			DamageHud(cSkillDamageInfo.bCritical,fDamage,putnum.PutnumType.SkillHitType);		

			if(useShake)
				BiSingleton<CameraMgr>.Instance.Shake(1);
		}

		// Down power from the skill's info builds up toward the downResi check below.
		if(cSkillDamageInfo.m_skillinfo != null)
		m_Downdameage += cSkillDamageInfo.m_skillinfo.Down;

		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS || gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS)
		{
			gamemanager.Instance.m_RaidBossHitDamage += (int)fDamage;

			if(m_Data.eGrade != E_ENEMY_GRADE.Boss)
			{
				m_hp -= fDamage;
			}
			
			gamemanager.Instance.UpdateStatsData(fDamage, cSkillDamageInfo.goShotter);

			if(TestManager.Instance.m_SandBag)
			{
				TestManager.Instance.AddSandbagData(fDamage, cSkillDamageInfo.goShotter, cSkillDamageInfo.bCritical, 1);
			}
		}
		else
		{
			m_hp -= fDamage;

			gamemanager.Instance.UpdateStatsData(fDamage, cSkillDamageInfo.goShotter);

			if(TestManager.Instance.m_SandBag)
			{
				m_hp = m_fullhp;
				TestManager.Instance.AddSandbagData(fDamage, cSkillDamageInfo.goShotter, cSkillDamageInfo.bCritical, 1);
			}
		}

		// Heals the shooter by damage times its lifesteal rate, up to its full HP, and refreshes
		// its HP bar.
		if(cSkillDamageInfo.goShotter.GetComponent<Player>() != null)
			if(cSkillDamageInfo.goShotter.GetComponent<Player>().m_BloodSuckingCaseHit>0.0f)
			{
				float fHealation = fDamage * cSkillDamageInfo.goShotter.GetComponent<Player>().m_BloodSuckingCaseHit;
				cSkillDamageInfo.goShotter.GetComponent<Player>().m_hp += fHealation;

				if(cSkillDamageInfo.goShotter.GetComponent<Player>().m_hp > cSkillDamageInfo.goShotter.GetComponent<Player>().m_fullhp)
					cSkillDamageInfo.goShotter.GetComponent<Player>().m_hp = cSkillDamageInfo.goShotter.GetComponent<Player>().m_fullhp;
			
				cSkillDamageInfo.goShotter.GetComponent<Player>().RefreshUIHp();

				cSkillDamageInfo.goShotter.GetComponent<Player>().CreateHud(fHealation, putnum.PutnumType.HealType);
			}


		if(m_hp <= 0.0f)
		{
			cSkillDamageInfo.goShotter.GetComponent<Actor>().onTargetKill();
		}

		if(IsActorState(E_ACTOR_STATE.NoDamageMotion) == false)
		{
			// Levitation is sent at once with its power stored for the AI. Stun and fear only
			// build up toward their resistance checks below.
			if(cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Levitation)
			{
				m_AttackedAddEffectPower = cSkillDamageInfo.AddEffectPower;
				m_ai.SendEvent("LEVITATION");
			}
			else if(cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Stun)
			{
				m_stundameage += cSkillDamageInfo.AddEffectValue;
			}
			else if(cSkillDamageInfo.AddEffect == E_ADD_EFFECT.Fear)
			{
				m_feardamage += cSkillDamageInfo.AddEffectValue;
			}

			// Knockback is the skill's distance times (1 - resistance / 100) times 2. A distance
			// of 3 with 25 resistance gives 3 × 0.75 × 2 = 4.5. Resistance of 100 or more gives
			// zero or less, which is raised to 0.
			knockbackdistance = (cSkillDamageInfo.KnockBackDist) * ((1.0f-(m_Data.eEneymyStat[(int)MonsterStruct.knockBackResi]/100.0f))*2.0f);

			if(knockbackdistance<0.0f)
				knockbackdistance = 0.0f;

			// 이속이 있을시
			if(IsBuff(E_BUFF_TYPE.MoveSpeed))
			{
				// 이속이 프리징
				if(GetBuff(E_BUFF_TYPE.MoveSpeed).fSkillValBase == -100)
				{
					m_ai.SendEvent("FREEZING");
				}
				else
				{
					m_ai.SendEvent("KNOCKBACK");
				}
			}
			else if(m_feardamage >= m_Data.eEneymyStat[(int)MonsterStruct.fearResi])
			{
				m_feardamage = 0;
				m_ai.SendEvent("FEAR");
			}
			else if(m_Poisondamage >= m_Data.eEneymyStat[(int)MonsterStruct.poisonResi])
			{
				m_Poisondamage = 0;
				m_ai.SendEvent("POISON");
			}
			else if(m_stundameage >= m_Data.eEneymyStat[(int)MonsterStruct.stunResi])
			{
				m_stundameage = 0;
				StunDuringTime = cSkillDamageInfo.AddEffectPower;
				m_ai.SendEvent("STUN");
			}
			else if(m_Downdameage >= m_Data.eEneymyStat[(int)MonsterStruct.downResi])
			{
				m_Downdameage = 0;
				m_ai.SendEvent("DOWN");
			}
			else if(cSkillDamageInfo.bDamageMotion == true)
			{
				m_ai.SendEvent("KNOCKBACK");
			}	
			
			// Pushes the enemy directly away from m_Attacker by one frame's worth of the knockback
			// distance, then turns it to face the attacker. At 4.5 and a 0.02 s frame this moves
			// about 0.09 units.
			float fActorCurDist = knockbackdistance * Time.deltaTime;
			{
				Transform tmTarget = m_Attacker.transform;
				Vector3 Dir = tmTarget.position - transform.position;			
				BiUtil.MoveTo(gameObject, -Dir.normalized * fActorCurDist);

	      		transform.LookAt(new Vector3(tmTarget.position.x, transform.position.y, tmTarget.position.z));
			}
	      		
		}

		UpdateUI();
	}

	/// <summary>
	/// Steps along the current NavMesh path at m_speed. When every corner is used up, it looks for
	/// a target again and plans a new path with area mask 255, sending MISS_PLAYER when there is no
	/// target or no route. A corner counts as reached when the horizontal gap measured before the
	/// move is under 0.2.
	/// </summary>
	public void movingproc()
	{
		if(avoidcharacter == true)
		return;

		Vector3 tartpos, srcpos, dir;
		float length;

		// A fresh or cleared path has zero corners and _pathcount starts at 0, so the first call
		// always lands here and plans a route.
		if(_pathcount >= _path.corners.Length) //최종 목적지에 도착...
		{
			m_target = findtarget();
			
			if(m_target == null)
			{
				//walking state에 턴을 넘긴다
				m_ai.SendEvent("MISS_PLAYER");
				
				return;
			}

			bool result = NavMesh.CalculatePath(transform.position, m_target.transform.position, 255, _path);
			
			_pathcount = 0;
			if(_path.corners.Length < 1) //길을 못찾았네...
			{
				PlayMakerFSM ai = m_ai.GetComponent<PlayMakerFSM>();
				//walking state에 턴을 넘긴다
				ai.SendEvent("MISS_PLAYER");
				
				return;
			}
			
		}//end if
		
		tartpos = new Vector3( _path.corners[_pathcount].x, 0, _path.corners[_pathcount].z);
		srcpos = new Vector3( transform.position.x, 0, transform.position.z);
		dir = tartpos - srcpos;

		// The enemy turns toward the corner only when it is not already standing on it in XZ,
		// because LookAt at a zero offset gives no useful direction.
		if(dir!=Vector3.zero) 
		{
			transform.LookAt(new Vector3(_path.corners[_pathcount].x, transform.position.y, _path.corners[_pathcount].z));
		}

		float 	X, Y, Z;
		X = _path.corners[_pathcount].x - transform.position.x;
		Y = _path.corners[_pathcount].y - transform.position.y;
		Z = _path.corners[_pathcount].z - transform.position.z;
		
		length = dir.magnitude;
		Vector3 forward = transform.forward;
		//벡터 정규화(Vector->Normalize)
		forward.Normalize();

		// Movement follows the facing set above, so the enemy always walks toward the current
		// corner.
		BiUtil.MoveTo(gameObject, forward, m_speed);

		// After stepping past the last corner, the next target and path are picked at once instead
		// of waiting for the next call.
		if(length < 0.2f)
		{
			_pathcount++;
			if(_pathcount >= _path.corners.Length) //최종 목적지에 도착...
			{
				
				m_target = findtarget();
				
				if(m_target == null)
				{
					//walking state에 턴을 넘긴다
					PlayMakerFSM ai = m_ai.GetComponent<PlayMakerFSM>();
					ai.SendEvent("MISS_PLAYER");
				}
				else
				{
					bool result = NavMesh.CalculatePath(transform.position, m_target.transform.position, 255, _path);
					
					_pathcount = 0;
					if(_path.corners.Length < 1) //길을 못찾았네...
					{
						PlayMakerFSM ai = m_ai.GetComponent<PlayMakerFSM>();
						//walking state에 턴을 넘긴다
						ai.SendEvent("MISS_PLAYER");
					}
				}
				
			}//end if
		}//end if
	}

	/// <summary>
	/// Nearest NavMesh edge point, refreshed in Update except while the AI is in its RevisionNavi
	/// state.
	/// </summary>
	private Vector3	m_FindClosestEdge;
	public Vector3 FindClosestEdge
	{
		get { return m_FindClosestEdge; }
		set { m_FindClosestEdge = value; }
	}
	//-------------------------------------------------------------
	public virtual void Update() 
	{
		// Nothing below runs until m_IsStart is true. Before that, only the Actor update happens.
		base.Update();

		if(m_IsStart == false)
			return;

		NavMeshHit hit;		// navmesh에서 가장 가까운 edge를 구해보자 과연...

		if(m_ai != null && NavMesh.FindClosestEdge(transform.position, out hit, -1))
		{
			if(m_ai.ActiveStateName != "RevisionNavi")
			{
				FindClosestEdge = hit.position;
			}
		}

		// Grows every frame. RebirthReSet resets it to zero.
		m_CurAttackWaitTime += Time.deltaTime;

		float DeltaTime = Time.deltaTime;
		// Skill cooldown timers only go up here. ResetSkillValue sets them back to zero.
		if(m_skills != null && m_skills.skilldatas != null)
		{
			for(int i=0 ; i<m_skills.skilldatas.Count ; i++)
			{
				m_skills.skilldatas[i].currenttime += DeltaTime;
			}
		}


		UpdateBuffStatus();

		{	// 캐릭터가 레벨 높이에서 넘어가지 않는현상 때문에..
			RaycastHit gohit = new RaycastHit();
			
			LayerMask maskground = ( 1 << LayerMask.NameToLayer("GROUND") ); 
			
			// 레베이션 상태에서 위치 새로 잡으면 거꾸로 선채 뛰는 현상 생김..
			if(m_ai.ActiveStateName.CompareTo("Levitation") != 0)
			{
				// Casts from 999 units above to 999 units below against the GROUND layer and puts
				// the enemy's feet on the first hit. This is skipped while the AI is in
				// Levitation, and nothing changes when there is no ground under the enemy.
				if(Physics.Linecast(new Vector3(transform.position.x,
					transform.position.y + 999f,
					transform.position.z),
				                    new Vector3(transform.position.x,
					transform.position.y - 999f ,
					transform.position.z), out gohit, maskground ) == true )
					transform.position = new Vector3(transform.position.x, gohit.point.y , transform.position.z);
			}
		}
	}//end update

	public virtual void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Rebuilds the combat stats from rank, level, data percentages and live buffs. Nothing happens
	/// when there is no gamemanager or when m_IsCalcAbility is false. Full HP = (Rank³ × 2 + Level²
	/// × 5 + 300) × upgrade% / 100, so rank 2, level 10 and 100% give 816. Damage = (10 + Rank² +
	/// Level² / 15) × range% / 100, which gives about 20.67 for the same values.
	/// </summary>
	public override void CalcAbility()
	{
		// 게임이 없으면... 
		if(gamemanager.Instance == null)
			return;

		if(!m_IsCalcAbility)
			return;

		MonsterData enemydata = this.m_Data;
		int nQuestLevel = gamemanager.Instance.m_playquestLv;

		float fupgrate =  enemydata.eEneymyStat[(int)MonsterStruct.PercentUpgrate];
		
		float fulltemphp = (	UnityEngine.Mathf.Pow( m_Data.Rank, 3) *2.0f +
						(UnityEngine.Mathf.Pow(m_Level,2)*5.0f + 300.0f)
						)*( fupgrate*0.01f); 

		float fDamageTemp = (	10 +
						UnityEngine.Mathf.Pow( m_Data.Rank, 2) +
						UnityEngine.Mathf.Pow(m_Level,2)/15.0f
						)*(enemydata.eEneymyStat[(int)MonsterStruct.monsterdamageRange]*0.01f); 

		float fHpRate = 0f;
		float DefRate = 0f;
		float movespeed = enemydata.eEneymyStat[(int)MonsterStruct.movingSpeed];

		float Def =  (enemydata.eEneymyStat[(int)MonsterStruct.monsterDefence]);
		
		// Equals Def × (1 + 0.34 × Level). A data value of 10 at level 10 gives 44.
		float fShowDef = Def + Def*0.01f*m_Level + m_Level*Def*0.33f;


		float moveRate = 0f;
		float CriRate = 0f;
		float CriDamage = 0f;

		// 몬스터 속성 저항
		int nFireResi		= (int)enemydata.eEneymyStat[(int)MonsterStruct.MaxResi_Fire];
		int nColdResi		= (int)enemydata.eEneymyStat[(int)MonsterStruct.MaxResi_Ice];
		int nThunderResi	= (int)enemydata.eEneymyStat[(int)MonsterStruct.MaxResi_Thunder];
		int nPoisonResi		= (int)enemydata.eEneymyStat[(int)MonsterStruct.MaxResi_Poison];
		int nHolyResi		= (int)enemydata.eEneymyStat[(int)MonsterStruct.MaxResi_Holy];
		int nDarkResi		= (int)enemydata.eEneymyStat[(int)MonsterStruct.MaxResi_Dark];
		int nAllResi		= 0;
		
		float fAddBuffWeaponDamagePecent = 0f;

		float fdodge = enemydata.eEneymyStat[(int)MonsterStruct.dodgeRate];	//회피율

		float AttackSpeed = 0f;
		
		// Only live buffs count. WeaponDamage adds flat damage after the formula; the other types
		// add up percentages or flat resistance points.
		for(int i=0 ; i<m_LstBuff.Count ; i++)
		{
			if(m_LstBuff[i].IsLife() == false)
				continue;
			
			switch(m_LstBuff[i].eType)
			{
			case E_BUFF_TYPE.WeaponDamagePecent:
				{
					fAddBuffWeaponDamagePecent += m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.WeaponDamage:
				{
					fDamageTemp += m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.CriticalHitChance:
				{
					CriRate += m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.CriticalDamage:
				{
					CriDamage += m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.Defence:
				{
					DefRate += m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.Hp:
				{
					fHpRate += m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.FireResi:
				{
					nFireResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.ColdResi:
				{
					nColdResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.ThunderResi:
				{
					nThunderResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.PoisonResi:
				{
					nPoisonResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.HolyResi:
				{
					nHolyResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.DarkResi:
				{
					nDarkResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.AllResi:
				{
					nAllResi += (int)m_LstBuff[i].fSkillVal;
				}
				break;
			case E_BUFF_TYPE.MoveSpeed:
				{
					moveRate += m_LstBuff[i].fSkillVal;
				}
				break;
				
			default:break;			
			}
		}
		
		
		// Percentage buffs are applied once to the totals. For example, 44 defense with +50%
		// becomes 66.
		fShowDef = fShowDef + fShowDef*DefRate*0.01f;
		fulltemphp += fulltemphp*fHpRate*0.01f;
		movespeed += movespeed*moveRate*0.01f;		

		m_fWeaponDamage = fDamageTemp;
		// Critical chance is 1 plus the data rate plus buffs, as a percentage. Critical bonus
		// damage starts at 50%.
		m_CriticalChance = 1 + m_Data.eEneymyStat[(int)MonsterStruct.criticalRate] + CriRate;
		m_CriticalDamage = 50f + CriDamage;
		m_fAddBuffWeaponDamageRate = fAddBuffWeaponDamagePecent;
		m_speed = movespeed;
		m_fDefence = fShowDef;
		
		// 몬스터 속성 저항
		m_fullhp = fulltemphp;
		m_nFireResi = nFireResi;
		m_nColdResi = nColdResi;
		m_nThunderResi = nThunderResi;
		m_nPoisonResi = nPoisonResi;
		m_nHolyResi = nHolyResi;
		m_nDarkResi = nDarkResi;
		m_nAllResi = nAllResi;

		m_DownP = m_Data.eEneymyStat[(int)MonsterStruct.downResi];
		m_KnockDist = m_Data.eEneymyStat[(int)MonsterStruct.knockbackDist];
		m_DownPw = m_Data.eEneymyStat[(int)MonsterStruct.downPower];
		m_Wgt = m_Data.eEneymyStat[(int)MonsterStruct.knockBackResi];
		m_stunP = m_Data.eEneymyStat[(int)MonsterStruct.stunResi];
		m_fdodgeRate = fdodge;
		// Attack speed is always 0 here, so UpdateAttackSpeed sees no extra speed from this path.
		m_AttackSpeed = AttackSpeed;

		UpdateAttackSpeed();
	}

	/// <summary>
	/// Reduces an incoming hit from goAttacker, which must be an Actor because its level, crit and
	/// passives are read without checks. Defense percent = Def / (500 × attacker level + Def +
	/// 5000) × 100, limited to 70. Def 2000 against a level 10 attacker gives 2000 / 12000, about
	/// 16.67%.
	/// </summary>
	public override float GetDamageCalc(float fWeaponDamage, ref bool bCritical, E_DAMAGE_TYPE eDamageType = E_DAMAGE_TYPE.Physical ,GameObject goAttacker = null, E_SKILL_EFFECT_TYPE[] eEffectType = null, float[] nEffectLifeTime = null, float[] nEffectValue = null)
	{
		bCritical = false;

		// 보스몹일때만 
		if(goAttacker.GetComponent<Player>() != null && m_Data.eGrade == E_ENEMY_GRADE.Boss)
		{
			if(goAttacker.GetComponent<Player>().m_BossAtk > 0.0f)
				fWeaponDamage += (fWeaponDamage*goAttacker.GetComponent< Player >().m_BossAtk);
		}

		float fDef = 0f;

		if(goAttacker.GetComponent<Actor>()!=null)
			fDef = m_fDefence/( 500*goAttacker.GetComponent<Actor>().m_Level + m_fDefence + 5000.0f);	//방어력 받는 공식 조금 수정
		fDef *= 100;


		// Each element's resistance adds the all-resistance value and is limited to 100, before
		// any passive lowers it.
		int nTempResi_Ice = UnityEngine.Mathf.Min(m_nColdResi + m_nAllResi, 100);
		int nTempResi_Fire = UnityEngine.Mathf.Min(m_nFireResi + m_nAllResi, 100);
		int nTempResi_Thunder = UnityEngine.Mathf.Min(m_nThunderResi + m_nAllResi, 100);
		int nTempResi_Poison = UnityEngine.Mathf.Min(m_nPoisonResi + m_nAllResi, 100);
		int nTempResi_Holy = UnityEngine.Mathf.Min(m_nHolyResi + m_nAllResi, 100);
		int nTempResi_Dark = UnityEngine.Mathf.Min(m_nDarkResi + m_nAllResi, 100);

		fDef = System.Math.Min(70.0f,fDef);
		float Temp = 	goAttacker.GetComponent< Actor >().m_CriticalChance ;

		if(eEffectType != null)
		{
			for(int i=0 ; i<SkillData.MAX_SKILL_EFFECT ; i++)
			{
	            if(eEffectType[i] == E_SKILL_EFFECT_TYPE.NONE && nEffectLifeTime[i] > 0f)
	               continue;

				if(eEffectType[i] == E_SKILL_EFFECT_TYPE.EnemyAddDamageRateHpForAddObject || eEffectType[i] == E_SKILL_EFFECT_TYPE.EnemyAddDamageRateHp)
				{
					fWeaponDamage += m_hp * nEffectValue[i] * 0.01f;
				}else if(eEffectType[i] == E_SKILL_EFFECT_TYPE.IncCriticalChanceBySkill)	//스킬로 영구 증가된 크리율 (홀리 오브 HH 스킬 바디 어태치 오싸이트 패시브)
				{
					Temp += nEffectValue[i];
				}else if(eEffectType[i] == E_SKILL_EFFECT_TYPE.MyAddAttackDamageRateHp)
				{
					fWeaponDamage += goAttacker.GetComponent<Actor>().m_hp * nEffectValue[i] * 0.01f;
				}
			}
		}

		// Crit chance drops by 3 points for each level the attacker has over this enemy. An
		// attacker 5 levels higher loses 15 points.
		Temp -= (goAttacker.GetComponent<Actor>().m_Level-this.m_Level) *3;

		//크리티컬 체크
		if(Temp >= UnityEngine.Random.Range(0, 100))
		{	// 크리티컬
			fWeaponDamage += fWeaponDamage*goAttacker.GetComponent<Actor>().m_CriticalDamage*0.01f;
			bCritical = true;
		}

		if(goAttacker.GetComponent< Player >() != null)
			if(goAttacker.GetComponent< Player >().m_IgonreDef > 0)
			{
				// Ignore-defense removes a fraction of the defense percent; 0.5 halves it.
				fDef -= fDef * goAttacker.GetComponent< Player >().m_IgonreDef;
			}

		// 몬스터로 인행 감소된 방어력 처리 (플레이어)
		BUFF_STATUS DecDefenceByEnemybuff = null;
		
		if(goAttacker.GetComponent< Actor >() != null)
		{
			DecDefenceByEnemybuff = goAttacker.GetComponent<Actor>().GetBuff(E_BUFF_TYPE.DecDefenceByEnemy);
		}
		
		if(DecDefenceByEnemybuff != null)
		{
			fDef += fDef*DecDefenceByEnemybuff.fSkillValBase*0.01f;
		}

		if(fDef < 0)
			fDef = 0;
		
		// 패시브 상대지역저항 감소
		if(goAttacker.GetComponent< Actor >().IsPassive(E_PASSIVE_SKILL.DecResiToEnemy))
		{
			PassiveSkillInfo passiveinfo = goAttacker.GetComponent<Actor>().GetPassiveSkill(E_PASSIVE_SKILL.DecResiToEnemy);
			
			nTempResi_Ice = nTempResi_Ice - (int)passiveinfo.addvalue;
			nTempResi_Fire = nTempResi_Fire - (int)passiveinfo.addvalue;
			nTempResi_Thunder = nTempResi_Thunder - (int)passiveinfo.addvalue;
			nTempResi_Poison = nTempResi_Poison - (int)passiveinfo.addvalue;
			nTempResi_Holy = nTempResi_Holy - (int)passiveinfo.addvalue;
			nTempResi_Dark = nTempResi_Dark - (int)passiveinfo.addvalue;
		}
		
		// Physical hits take the full defense cut. Elemental hits take half of it, then their
		// resistance. With 16.67% defense and 20 fire resistance, 100 fire damage becomes 91.67
		// and then 73.33.
		switch(eDamageType)
		{
		case E_DAMAGE_TYPE.Physical:
			fWeaponDamage -=  fWeaponDamage* fDef*0.01f;	//피지컬 데미지 받는 공식 수정
			break;
			
		case E_DAMAGE_TYPE.Cold:
			fWeaponDamage -=  fWeaponDamage* (fDef*0.5f)*0.01f;
			fWeaponDamage -=  fWeaponDamage* nTempResi_Ice*0.01f;
			break;
			
		case E_DAMAGE_TYPE.Fire:
			fWeaponDamage -=  fWeaponDamage* (fDef*0.5f)*0.01f;
			fWeaponDamage -=  fWeaponDamage* nTempResi_Fire*0.01f;
			
			break;
		case E_DAMAGE_TYPE.Thunder:
			fWeaponDamage -=  fWeaponDamage* (fDef*0.5f)*0.01f;
			fWeaponDamage -=  fWeaponDamage* nTempResi_Thunder*0.01f;
			break;
		case E_DAMAGE_TYPE.Poison:
			fWeaponDamage -=  fWeaponDamage* (fDef*0.5f)*0.01f;
			fWeaponDamage -=  fWeaponDamage* nTempResi_Poison*0.01f;
			break;
		case E_DAMAGE_TYPE.Dark:
			fWeaponDamage -=  fWeaponDamage* (fDef*0.5f)*0.01f;
			fWeaponDamage -=  fWeaponDamage* nTempResi_Dark*0.01f;
			break;
		case E_DAMAGE_TYPE.Holy:
			fWeaponDamage -=  fWeaponDamage* (fDef*0.5f)*0.01f;
			fWeaponDamage -=  fWeaponDamage* nTempResi_Holy*0.01f;
			break;
		}

		BUFF_STATUS DamagePercentBuff = null;

		// A DamagePercent buff on this enemy scales the damage it takes by its value as a
		// percentage.
		DamagePercentBuff = GetBuff(E_BUFF_TYPE.DamagePercent);
		if(DamagePercentBuff != null)
		{
			fWeaponDamage +=  fWeaponDamage* DamagePercentBuff.fSkillVal/100;
		}

		fWeaponDamage = System.Math.Max(fWeaponDamage,0);

		//주변 몬스터들 타겟 몬스터 데미지 증가시키기
		if(goAttacker.GetComponent< Actor >().IsPassive(E_PASSIVE_SKILL.IncAllTargetDamage) == true)
		{
			PassiveSkillInfo passiveinfo = goAttacker.GetComponent<Actor>().GetPassiveSkill(E_PASSIVE_SKILL.IncAllTargetDamage);
			
			fWeaponDamage += fWeaponDamage * passiveinfo.addvalue*0.01f;
		}

		//자신의 체력이 20% 이하일 경우 상대 몬스터 데미지 증가시키기
		if(goAttacker.GetComponent< Actor >().IsPassive(E_PASSIVE_SKILL.IncDamgeCaseTargetHp) == true)
		{
			PassiveSkillInfo passiveinfo = goAttacker.GetComponent<Actor>().GetPassiveSkill(E_PASSIVE_SKILL.IncDamgeCaseTargetHp);
			
			// The attacker's passive adds a bonus while this enemy is below 20% HP. The bonus is
			// cut to a whole number before it is added.
			if(m_hp / m_fullhp < 0.2f)
			{
				int addvalue = (int)(fWeaponDamage * passiveinfo.addvalue*0.01f);
				fWeaponDamage += addvalue;
			}
		}

		if(IsPassive(E_MONSTER_PASSIVE.DecDamage) == true)
		{
			MonsterPassiveSkillData passive = GetPassiveSkill(E_MONSTER_PASSIVE.DecDamage); 

			fWeaponDamage -= fWeaponDamage * passive.BuffValue * 0.01f;
		}

		// A final floor, because the monster's DecDamage passive can still push the result below
		// zero.
		fWeaponDamage = UnityEngine.Mathf.Max(0,fWeaponDamage);
		return fWeaponDamage;
		
	}

	/// <summary>
	/// Stats are recomputed after every new buff so percentage buffs take effect at once.
	/// </summary>
	public override void SetBuffStatus(BUFF_STATUS pBuffStatus, string effName = null, E_BUFF_POS eBuffPOs = E_BUFF_POS.None)
	{
		base.SetBuffStatus(pBuffStatus, effName, eBuffPOs);
		CalcAbility();
	}

	public override void ClearBuffStatus(int index)
	{
		// Restores attack and all-animation speeds when those buffs end. Attack animations return
		// to 1 + m_AttackSpeed, then stats are recomputed without the buff.
		base.ClearBuffStatus(index);
		if(m_LstBuff[index].eType == E_BUFF_TYPE.AttackSpeed)
		{
			float AttackSpeed = 1f;

			AttackSpeed += AttackSpeed * m_AttackSpeed;

			animControler.SetInfo("attack01",AttackSpeed);
			animControler.SetInfo("attack02",AttackSpeed);

		}

		if( m_LstBuff[index].eType == E_BUFF_TYPE.IncSpeedAllAni)
		{
			foreach(AnimationState animName in animation)
			{
				animControler.SetInfo(animName.name, 1.0f);
			}
		}
		CalcAbility();
	}
	
	/// <summary>
	/// Turns each effect slot of a monster skill into a buff. Slots with type 0 and no lifetime are
	/// skipped, and a tick of zero or less falls back to 1 second. Silence uses its value as its
	/// lifetime. Target 1 buffs this enemy. Target 2 gives each active same-team actor its own
	/// clone. Other targets do nothing.
	/// </summary>
	public void CheckMyBuff(bossskill cMobSkillData)
	{
		for(int i=0 ; i<skillinfo.MAX_SKILL_EFFECT ; i++)
		{
			if(cMobSkillData != null && cMobSkillData.mobskilldata != null)
			{
		        if(cMobSkillData.mobskilldata.effecttype[i] == 0 && cMobSkillData.mobskilldata.effectlifetime[i] <= 0f)
		           continue;
		
				BUFF_STATUS addbuffstat = new BUFF_STATUS();
				addbuffstat.fLifeTime = cMobSkillData.mobskilldata.effectlifetime[i];
				addbuffstat.fSkillVal = cMobSkillData.mobskilldata.effectvalue[i];
				addbuffstat.goAttacker = this.gameObject;

				addbuffstat.nSkillID = cMobSkillData.mobskilldata.id;
				
				if(cMobSkillData.mobskilldata.effecttic[i] > 0f)
				{
					addbuffstat.fGapTime = cMobSkillData.mobskilldata.effecttic[i];
				}
				else
				{
					addbuffstat.fGapTime = 1f;
				}
				
				addbuffstat.fBaseLifeTime = addbuffstat.fLifeTime;
				addbuffstat.eType = (E_BUFF_TYPE)cMobSkillData.mobskilldata.effecttype[i];
				
				switch(addbuffstat.eType)
				{
				case E_BUFF_TYPE.Silence: 	// 적은 침묵, 아군은 말하기.
					// 시간과 밸류를 밸류로
					addbuffstat.fLifeTime = addbuffstat.fSkillVal;
					addbuffstat.fBaseLifeTime = addbuffstat.fSkillVal;
					break;
				}
				
				if(cMobSkillData.mobskilldata.effecttarget[i] == 1)
				{
					this.SetBuffStatus(addbuffstat,null);
				}
				else if(cMobSkillData.mobskilldata.effecttarget[i] == 2)
				{
					List<Actor> lstActor = BiSingleton< ZoneMng >.Instance.GetAllActor(false);
					
					for(int j=0 ; j<lstActor.Count ; j++)
					{
						Actor actor = lstActor[j];
						
						// 스킬 사용후 사라지면.. 이런 처리 해줘야함..
						if(actor.gameObject.activeInHierarchy == false)
							continue;
						
						if(this.m_eTeam == actor.m_eTeam)
						{
							// Each ally gets its own clone, so the actors never share tick timers
							// or values.
							actor.SetBuffStatus(addbuffstat.Clone(),null);
						}
					}
				}
			}
		}
	}

	private void OnSkillAttack(int nBulletID)
	{
	}

	List<AnimationState> m_lstAnimationState = new List<AnimationState>();
	/// <summary>
	/// Case-insensitive lookup that returns the stored spelling, or null when the name is null or
	/// unknown. The cache is filled in Init, so this returns null before Init runs.
	/// </summary>
	public string GetAnimationName( string name)
	{
		if( name == null )
		{
			return null;
		}

		for(int i=0 ; i<m_lstAnimationState.Count ; i++)
		{
			if(m_lstAnimationState[i].name.ToLower() == name.ToLower())
			{
				return m_lstAnimationState[i].name;
			}
		}
		
		return null;
	}

	public virtual void BeginSkillAttackDir(string skillname)
	{
	}

	public virtual void BeginAttack()
	{
	}

	/// <summary>
	/// Sends DIE when HP is gone. Otherwise it sends ATTACK_COMPLETED once the AI's attack
	/// animation stops playing. Nothing is sent when that animation name is not found.
	/// </summary>
	public virtual void UpdateAttack()
	{
		if(m_hp <= 0)
		{
			m_ai.Fsm.Event("DIE");
			return;
		}

		string strAttackAniName = GetAnimationName(m_ai.GetComponent<EnemyAi>().attackanimationname);

		if(strAttackAniName == null)
			return;

		if(animControler.IsPlaying(strAttackAniName) == false)
		{
			m_ai.Fsm.Event("ATTACK_COMPLETED");
		}
	}

	public void lookenemy()
	{
		if(m_target == null)
			return;

		if(m_target != null)
		{
			Quaternion rot = new Quaternion(0,0,0,0);
			float X, Z;
			
			X = m_target.transform.position.x - m_Transform.position.x;
			Z = m_target.transform.position.z - m_Transform.position.z;
			
			// The yaw is 90 − atan2(Z, X) in degrees, measured on the XZ plane. A target straight
			// along +Z gives 0, so the enemy faces +Z; one along +X gives 90.
			rot.eulerAngles = new Vector3(0, -Mathf.Atan2(Z, X) * 180 / Mathf.PI + 90, 0);
			
			transform.rotation = rot;
		}
	}

	public void CreateSummonMonster(GameObject Parent , int nMaxSummon,int nMobID)
	{


	}

	/// <summary>
	/// Returns the first non-null summon whose CharacterController is disabled, or null.
	/// InitSummonEnmey disables that controller and DelaySummonMobStart enables it a second later.
	/// Every non-null slot needs a CharacterController.
	/// </summary>
	public GameObject GetCanUseSummonObject()
	{
		if(m_SummonObj == null)
			return null;
		
		if(m_SummonObj.Length == 0)
			return null;
		
		for(int i = 0; i < m_MaxSummon; i++)
		{
			if(m_SummonObj[i] != null)
			{
				if(m_SummonObj[i].GetComponent<CharacterController>().enabled == false)
				{
					return m_SummonObj[i];
				}
			}	
		}

		return null;
	}

	/// <summary>
	/// Counts slots with the same test GetCanUseSummonObject uses: not null, with a disabled
	/// CharacterController.
	/// </summary>
	public int GetCanUseSummonObjectCount()
	{
		int nCount = 0;
		
		if(m_SummonObj == null)
			return nCount;
		
		if(m_SummonObj.Length == 0)
			return nCount;

		for(int i = 0; i < m_MaxSummon; i++)
		{
			// An empty or destroyed slot gives a null actor.
			Actor sactor = m_SummonObj[i] != null ? m_SummonObj[i].GetComponent<Actor>() : null;

			if(m_SummonObj[i] != null)
			{
				if(m_SummonObj[i].GetComponent<CharacterController>().enabled == false)
				{
					nCount++;
				}
			}	
		}		
		return nCount;
	}

	/// <summary>
	/// Matches passives by their Buff field. When two passives share a type, only the first in the
	/// list is used by GetPassiveSkill.
	/// </summary>
	public bool IsPassive(E_MONSTER_PASSIVE ePassive)
    {		
		for(int i=0 ; i<m_lstPassiveSkill.Count ; i++)
		{
			MonsterPassiveSkillData skill = m_lstPassiveSkill[i];
			
			if(skill.Buff ==  (int)ePassive)
			{
				return true;
			}
		}

        return false;
    }


	public MonsterPassiveSkillData GetPassiveSkill(E_MONSTER_PASSIVE ePassive)
	{
		for(int i=0 ; i<m_lstPassiveSkill.Count ; i++)
		{
			MonsterPassiveSkillData skill = m_lstPassiveSkill[i];
			
			if(skill.Buff ==  (int)ePassive)
			{
				return skill;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Spawns drops only while the dungeon state is Ing. The relic drops at most once per play,
	/// when the queued relic code matches this monster's. Items drop with dropchance percent
	/// probability, from the 1 to 100 roll, and only while the item queue is not empty.
	/// </summary>
	public void DropObject()
	{
		if( DungeonManager.m_eGameState != E_GAME_STATE.Ing)
        {
   
          return ;
        }


		
		// 유물 떨구기
		if(DungeonPlayInfo.m_IsDropRelic == false && DropItemInfo.m_RelicCode > 0 && m_Data.RelicID > 0 && DropItemInfo.m_RelicCode == m_Data.RelicID)
		{
			GameObject goRelic = (GameObject)Instantiate(gamemanager.Instance.itemRes[1], m_DropPosition, Quaternion.identity);
			goRelic.layer = LayerMask.NameToLayer("GoInDungeon");
			
			goRelic.GetComponent<FieldItem>().IsRelic = true;
			goRelic.GetComponent<FieldItem>().itemID = DropItemInfo.m_RelicCode;
			
			DungeonPlayInfo.m_IsDropRelic = true;
			
			LayerMask maskground =	(1 << LayerMask.NameToLayer("GROUND")); 
			RaycastHit gohit = new RaycastHit();
			// Items and the relic drop to the first GROUND hit below the spawn point, up to 999
			// units down. Gold is not moved.
			if( Physics.Linecast( goRelic.transform.position, new Vector3(goRelic.transform.position.x, goRelic.transform.position.y-999f , goRelic.transform.position.z), out gohit, maskground ) )
			{
				goRelic.transform.position = gohit.point;
			}
		}
		if(UnityEngine.Random.Range(1,101) <= DataLoader.m_MonsterDataList._monsterDataMap[m_MobDataID].dropchance)
		{
			GameObject goItem = null;

			if(DropItemInfo.m_QueItemCode.Count > 0)
			{
				// 효율성 떨굼
				goItem = (GameObject)Instantiate(gamemanager.Instance.itemRes[1], m_DropPosition, Quaternion.identity);
				goItem.GetComponent<FieldItem>().itemID = DropItemInfo.m_QueItemCode.Dequeue();
				goItem.layer = LayerMask.NameToLayer("GoInDungeon");
				goItem.GetComponent<FieldItem>().IsRelic = false;

				int itemID = goItem.GetComponent<FieldItem>().itemID;
				
				LayerMask maskground =	(1 << LayerMask.NameToLayer("GROUND")); 
				RaycastHit gohit = new RaycastHit();
				if( Physics.Linecast( goItem.transform.position, new Vector3(goItem.transform.position.x, goItem.transform.position.y-999f , goItem.transform.position.z), out gohit, maskground ) )
				{
					goItem.transform.position = gohit.point;
				}
			}
		}
		
		// Rolls 1 to 100 and needs less than 30, which is 29 of 100 values. The amount is Gold ×
		// (20 to 100) / 100 in integer math, so 50 gold with a roll of 37 gives 18.
		if(UnityEngine.Random.Range(1,101) < 30 && m_Data.Gold > 0)
		{
			GameObject goGold = (GameObject)Instantiate(gamemanager.Instance.itemRes[0], m_DropPosition, Quaternion.identity);
			goGold.layer = LayerMask.NameToLayer("GoInDungeon");
			int Gold = m_Data.Gold*UnityEngine.Random.Range(20,101)/100;
			goGold.GetComponent<FieldItem>().gold = Gold;
		}
	}

	/// <summary>
	/// Nearest opposing skill target in 3D, or null when the list has no opponents.
	/// </summary>
	public Actor GetMinDistanceSkillTargets()
	{
		Actor pTarget = null;
		float fMinDist = 999999f;
		for(int i=0 ; i<m_LstSkillTarget.Count ; i++)
		{
			if(m_eTeam == m_LstSkillTarget[i].m_eTeam)
				continue;

			float fDist = Vector3.Distance(transform.position, m_LstSkillTarget[i].transform.position);
			if(fDist < fMinDist)
			{
				fMinDist = fDist;
				pTarget = m_LstSkillTarget[i];
			}
		}
		return pTarget;
	}

	/// <summary>
	/// Farthest opposing skill target. Because the search starts at 0 and needs a strictly larger
	/// distance, a target at exactly zero distance is never chosen.
	/// </summary>
	public Actor GetMaxDistanceSkillTargets()
	{
		Actor pTarget = null;
		float fMaxDist = 0f;
		for(int i=0 ; i<m_LstSkillTarget.Count ; i++)
		{
			if(m_eTeam == m_LstSkillTarget[i].m_eTeam)
				continue;

			float fDist = Vector3.Distance(transform.position, m_LstSkillTarget[i].transform.position);
			if(fDist > fMaxDist)
			{
				fMaxDist = fDist;
				pTarget = m_LstSkillTarget[i];
			}
		}
		return pTarget;
	}
	
	/// <summary>
	/// Sets every skill timer and run count back to zero.
	/// </summary>
	public void ResetSkillValue()
	{
		for(int i=0 ; i<m_skills.skilldatas.Count ; i++)
		{
			m_skills.skilldatas[i].currenttime = 0f;
			m_skills.skilldatas[i].RunCount = 0;
		}
	}

	/// <summary>
	/// Destroys the children of each object listed on DestroyChildCaseEnemyDie. Unity's Destroy
	/// waits until the end of the frame, so childCount does not shrink while the loop runs.
	/// </summary>
	public void DestoryAttachEffects()
	{
		DestroyChildCaseEnemyDie es = GetComponent<DestroyChildCaseEnemyDie>();
		
		if(es == null)
			return;
		
		for(int i=0 ; i<es.DestoryGo.Length ; i++)
		{
			
			GameObject go = es.DestoryGo[i];
			if(go == null)
				continue;
			
			for(int j=0 ; j<go.transform.childCount ; j++)
			{
				if(go.transform.GetChild(j) == null)
					continue;
				
				Destroy(go.transform.GetChild(j).gameObject);
			}
		}
	}

	/// <summary>
	/// Sends the damage event to the UI only for boss-grade monsters, or when m_Data is null, and
	/// never in RAIDBOSS mode.
	/// </summary>
	protected void UpdateUI()
	{
		if(m_Data != null && m_Data.eGrade != E_ENEMY_GRADE.Boss)
			return;

		if(gamemanager.Instance.m_eGameMode != E_GAME_MODE.RAIDBOSS)
			BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResiveEnumyDamege", gameObject);
	}

	/// <summary>
	/// Readies a pooled summon. It resets it through RebirthReSet, clears the blocking states,
	/// restores its meshes, keeps it hidden with its CharacterController off, and marks it NoTarget
	/// with WorldCheck search. It then adds it to the zone's enemy list and mob count.
	/// DelaySummonMobStart completes the entry.
	/// </summary>
	protected void InitSummonEnmey(Enemy enemy)
	{
		enemy.gameObject.SetActive(true);
		enemy.RebirthReSet();
		enemy.DelayRegeon = 0f;
		enemy.enabled = true;
		enemy.ClearActorState(E_ACTOR_STATE.DisableMove | E_ACTOR_STATE.NoTarget | E_ACTOR_STATE.NoDamage | E_ACTOR_STATE.Death);
		if(enemy.m_diebody != null)
		{
			enemy.m_diebody.gameObject.SetActive(false);
				
			foreach (GameObject go in enemy.m_mesh)
			{
				go.gameObject.SetActive(true);
			}
			enemy.SetVisible(false);
		}
		else
		{
			enemy.SetVisible(false);
		}
			
		enemy.GetComponent<CharacterController>().enabled = false;

		enemy.m_IsStart = true;
		enemy.m_searchtype = Enemy.SearchType.WorldCheck;
		enemy.m_searchtypebase = Enemy.SearchType.WorldCheck;
		enemy.AddActorState(E_ACTOR_STATE.NoTarget);
		BiSingleton<ZoneMng>.Instance.MapMobCount += 1; // <= 미지속시간 소환수가 존재할수 있으니, 소환 되면서 맵공격대상에 추가.
		
		BiSingleton<ZoneMng>.Instance.AddEnemy(BiSingleton<ZoneMng>.Instance.CurZoneID, enemy.gameObject);
	}

	/// <summary>
	/// 소환몬스터 애니메이션 끝나고 일정 시간 대기후 준비.
	/// </summary>
	/// <returns>The summon mob start.</returns>
	/// <param name="enemy">Enemy.</param>
	protected IEnumerator DelaySummonMobStart(Enemy enemy)
	{
		// After one second it shows the summon, re-enables its CharacterController, places it at a
		// safe spot near the summoner's position and sends COME to its AI.
		yield return new WaitForSeconds(1f);
		enemy.SetVisible(true);
		enemy.gameObject.GetComponent<CharacterController>().enabled = true;
		
		enemy.gameObject.transform.position = BiSingleton<ZoneMng>.Instance.GetSafeZone(transform.position);
		enemy.m_ai.SendEvent("COME");
	}
	// 보스 버프 체크
	protected void checkBossBuff(bossskill cMobSkillData)
	{
		// For every active same-team Enemy, each skill slot whose effect type is 4 creates a
		// WeaponDamagePecent buff keyed by this skill's id. If that buff already exists, the slot
		// value is added to it instead. Repeat casts therefore stack: a value of 10 gives 10, 20,
		// then 30.
		List<Actor> lstActor = BiSingleton< ZoneMng >.Instance.GetAllActor(false);
		for(int i=0 ; i<lstActor.Count ; i++)
		{
			Actor actor = lstActor[i];
			
			// 스킬 사용후 사라지면.. 이런 처리 해줘야함..
			if(actor.gameObject.activeInHierarchy == false)
				continue;
			
			if(this.m_eTeam == actor.m_eTeam)
			{
				// Assumes every same-team actor holds an Enemy component.
				Enemy enemy = actor.GetComponent<Enemy>();
				
				for(int j=0 ; j<skillinfo.MAX_SKILL_EFFECT ; j++)
				{
					if(cMobSkillData.mobskilldata.effecttype[j] == 4)
					{
						BUFF_STATUS temp = actor.GetBuffID(E_BUFF_TYPE.WeaponDamagePecent, cMobSkillData.mobskilldata.id);
						if(temp == null)
						{
							BUFF_STATUS addbuffstat = new BUFF_STATUS();
							addbuffstat.fLifeTime = cMobSkillData.mobskilldata.effectlifetime[j];
							addbuffstat.fSkillVal = cMobSkillData.mobskilldata.effectvalue[j];
							addbuffstat.goAttacker = this.gameObject;
							
							addbuffstat.nSkillID = cMobSkillData.mobskilldata.id;
							addbuffstat.fGapTime = cMobSkillData.mobskilldata.effecttic[j];
							addbuffstat.fBaseLifeTime = addbuffstat.fLifeTime;
							addbuffstat.eType = (E_BUFF_TYPE)cMobSkillData.mobskilldata.effecttype[j];
							
							enemy.SetBuffStatus(addbuffstat,null);
						}
						else
						{
							temp.fSkillVal = temp.fSkillVal +cMobSkillData.mobskilldata.effectvalue[j];
							
							// The base is kept equal to the stacked value, then stats are
							// recomputed because the existing buff's value changed without going
							// through SetBuffStatus.
							temp.fSkillValBase = temp.fSkillVal;
							enemy.CalcAbility();
						}
					}
				}
			}
		}
	}
}
#endregion
