/*
 * Base MonoBehaviour for every combat character: it holds the stats, the team, a list of timed
 * buffs, a bitmask of actor states, and the visual and sound feedback for hits, heals and
 * visibility. Awake caches components and child transforms, and Start finds the damage body and
 * then calls Init, which spawns the stun and freeze effects. Each frame, UpdateBuffStatus ticks
 * every buff through ApplyBuffStatus and drops expired ones through ClearBuffStatus. SetBuffStatus
 * and CheckBuff add buffs, IsBuff and GetBuff read them, and UpdateAttackSpeed turns the
 * attack-speed stat and buffs into animation speeds. Subclasses fill in the damage, HP-UI, passive
 * and cooldown hooks, which are empty here.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public abstract class Actor : MonoBehaviour
{	
	public int 			m_Level = 1;
	public E_TEAM		m_eTeam = E_TEAM.Blue;
	public float 		m_speed = 4.0f;
	public float 		m_fWeaponDamage;
	public float 		m_fAddBuffWeaponDamageRate;
	public float		m_fAddDamageRateEnemyHp;
	public float		m_PrevSkillDamageRate;
	/// <summary>
	/// Percentage scale, so the default of 100 is the neutral rate.
	/// </summary>
	public float 		m_fWeaponDamageRate = 100;
	/// <summary>
	/// Live buffs and debuffs in the order they were added. IsBuff and GetBuff look only at the
	/// first entry of a given type.
	/// </summary>
	public List<BUFF_STATUS> m_LstBuff = new List<BUFF_STATUS>();
	/// <summary>
	/// Bitmask of E_ACTOR_STATE flags, changed only through AddActorState, ClearActorState and
	/// ClearActorStateAll.
	/// </summary>
	private UInt32		m_eActorState;
	public string currentanimationname;
	public Vector3		m_vGroundDown = new Vector3(0, -1, 0);
	public bool			m_IsCalcAbility = true;
	public Vector3		m_vAttackerForward;
	public float		m_AttackerKnockDist;
	public float		m_KnockDist;
	public float 		m_DownPw;
	public float 		m_Wgt;
	public float		m_stunP = 0.0f;
	public float 		m_PosionP;
	public float		m_fearP;
	public float		m_DownP;
	public float 		m_stundameage;
	public float 		m_Downdameage; 
	public float 		m_feardamage; 
	public float 		m_Poisondamage; 
	/// <summary>
	/// Distance from the damage body toward the camera at which hit effects spawn; Start sets it to
	/// 0.6.
	/// </summary>
	public float		DameageDistance;
	public float   	 	animationnormalizespeed = 0.0f;
	public float    	animationstoptime = 0.0f;
	public float    	animationstoplimit;
	public GameObject 	DameageBody;
	public int			m_nStrengh;
	public int			m_nDexterity;
	public int			m_nInteligence;
	public int			m_nVitality;
	public float 		m_fDefence;
	public float		m_hp;
	public float		m_fullhp;
	public float		m_mp;
	public float		m_fullmp;
	public float		m_CriticalChance;
	public float		m_CriticalDamage;
	/// <summary>
	/// Extra critical chance set to 10 by AddCriBuffer and reset to 0 by UpdateCriBuffer five
	/// seconds later.
	/// </summary>
	public float		m_AddCriticalChange;
	public GameObject	m_HpUI;
	public float 		m_fdodgeRate;
	public int			m_nFireResi;
	public int			m_nColdResi;
	public int			m_nThunderResi;
	public int			m_nPoisonResi;
	public int			m_nHolyResi;
	public int			m_nDarkResi;
	public int			m_nAllResi;
	public eMonsterCreateType m_eMobCreateType;
	public int			m_nMobGroupID = 0;
	public float		m_fDelayRegeon = 0.0f;
    public int          m_nMobCreateValue = 0; //창조단위
	public int			m_TempTime = 0;
	public float		m_CoolTimeDec;
	/// <summary>
	/// Read from the attacker's Actor in HitSoundPlay to choose the hit sound on the victim.
	/// </summary>
	protected int		m_HitSoundType;
	public E_DAMAGE_TYPE m_eDamageType;
	public float		m_CriticalDec;
	public float		m_AttackSpeed;
    public List<GameObject>   m_lstBuffEffect = new List<GameObject>();
	private Color		m_Color = Color.black;
	private NavMeshObstacle m_NavMeshObs;
	public GameObject 			HudTextPrefab;		// Damage
	/// <summary>
	/// The "HUD" child found in Awake. It anchors damage numbers, the stun effect and head buff
	/// effects, and when it is null LoadEffect, CreateHud and ShowMiss do nothing.
	/// </summary>
	public Transform 			HudTextPivot;
	private bool				m_ActionStop = false;
	private Transform			m_Eye;
	public  bool 				isKnockback;
	public  float               knockbackdistance;
	public  GameObject			m_Attacker = null;
	public  GameObject			m_shadow;
	private Vector3				m_PullPosition;
	public 	Transform 			m_Transform;
	public 	CharacterController	m_CharacterController;
	protected GameObject		m_effStun;
	protected GameObject		m_effFreezing;

	public 	float 				DelayRegeon 	{ get {return m_fDelayRegeon;}  set{m_fDelayRegeon = value;} }
	public	bool			ActionStop 		{ get {return m_ActionStop;} 	set {m_ActionStop=value;} }
	public 	Transform		EyeTm 			{ get {return m_Eye;} 			set {m_Eye=value;} }
	protected float				m_skillLenth;
	protected float				m_allyAvoidCount;
	private float				m_StunDuringTime;
	
//--------------------
	private AnimationControler _animControler;
	public DameageEffectType	dameageeffecttype;

	public enum Action
	{
		Idle,		Move,		Dodge,		Stun,		Dameage,	
		Die,		knockDown,	knockBack, 	AttackedPull,
		Attack1,	Attack2,	Attack3,	
		HolyLight,	HolyShiled,	HeavenlyHammer,	LightRush,	Scnctuary,	LightBarrier,	HolySword,	HolyGuardian,
		FireStrike,	Meteo,		IceField,	Blizzard, 
		ChainLighting,	ThenderStroke,	AcaneGust,	AcaneBeamReady,	AcaneBeam,	AcaneBeamEnd,
		Whirlwind,	Battleroar,	Warstamp,	Harvest,	IceBlade,	Frenze,	ThunderStroke,	Pulverize,
		RapidShot,	BoltStorm,	FlameArrow,	BombArrow,	DownHill,	Concentrate,	Invigoration,	MultipleShot,	Frenge,	Fear,	Levitation,Wait
        , Lobbyfree
	}
	/// <summary>
	/// Uses the CharacterController's radius when Start found one, and otherwise expects a
	/// CapsuleCollider on the same object.
	/// </summary>
	public float radius
	{
		get
		{
			if(m_CharacterController != null)
				return m_CharacterController.radius;
			return GetComponent<CapsuleCollider>().radius;
		}
	}

	public Vector3 PullPosition { get { return m_PullPosition;} set {m_PullPosition = value;} }

	public GameObject effStun { get { return m_effStun; } set { m_effStun = value; } } 
	public GameObject effFreezing { get { return m_effFreezing; } set { m_effFreezing = value; } }

	public float skillLenth { get { return m_skillLenth; } set { m_skillLenth = value; } }
	public float allyAvoidCount { get { return m_allyAvoidCount; } set { m_allyAvoidCount = value; } }
	public float StunDuringTime { get { return m_StunDuringTime; } set { m_StunDuringTime = value; } }

	
	/// <summary>
	/// The two knock handlers switch NavMeshObstacle carving on for the duration of a knockback and
	/// off again afterwards, and keep isKnockback in step.
	/// </summary>
	private void OnKnock()			
	{
		if(m_NavMeshObs != null)
			m_NavMeshObs.carving = true; 
		isKnockback = true;
	}
	private void OnKnockOff()
	{ 
		if(m_NavMeshObs != null)
			m_NavMeshObs.carving = false; 
		isKnockback = false;
	} 	

	public virtual void SimpleShadowSet(bool sflag)
	{
		if(m_shadow != null)
		{
			m_shadow.SetActive(sflag);
		}
	}

	public virtual void onTargetKill()
	{
		
	}

	/// <summary>
	/// Creates the stun and freeze effects only once, because each is guarded by a null check, so
	/// calling Init again does not duplicate them. The stun effect sits at the HUD pivot's local
	/// height above the actor, and the freeze effect sits at the actor's origin. Both are parented
	/// to the actor and start inactive.
	/// </summary>
	public virtual void LoadEffect()
	{
		if(HudTextPivot == null)
		{
			return;
		}
		if(m_effStun == null)
		{
			UnityEngine.Object obj = gamemanager.Instance.EffStunRes;
			if(obj != null)																									
			{
				m_effStun = (GameObject)Instantiate(obj);
				m_effStun.layer = LayerMask.NameToLayer("GoInDungeon");
				float y = HudTextPivot.localPosition.y;
				m_effStun.transform.position = new Vector3(transform.position.x, transform.position.y + y, transform.position.z);
				m_effStun.transform.parent = transform;
				m_effStun.SetActive(false);
			}
		}
		if(m_effFreezing == null)
		{
			UnityEngine.Object obj = gamemanager.Instance.EffFreezingRes;
			if(obj != null)
			{
				m_effFreezing = (GameObject)Instantiate(obj);
				m_effFreezing.layer = LayerMask.NameToLayer("GoInDungeon");
				m_effFreezing.transform.position = new Vector3(transform.position.x, transform.position.y , transform.position.z);
				m_effFreezing.transform.parent = transform;
				m_effFreezing.SetActive(false);
			}
		}	
	}

    // player attackspeed check
	public virtual void UpdateAttackSpeed()
	{
		// Unity's overloaded equality makes this true for a destroyed component, which stops the
		// animation calls below.
		if (this == null)
			return;
		
		float up;

		// Example: m_AttackSpeed 0.2 gives 1.2 for the three attack clips. This unbuffed value is
		// not clamped.
		up = (1 + (m_AttackSpeed * 1) );
		animControler.SetInfo("attack01", up);
		animControler.SetInfo("attack02", up);
		animControler.SetInfo("attack03", up);

		if (IsBuff(E_BUFF_TYPE.AttackSpeed))
		{
			// The buff scales by a percentage and the result is clamped to 0.4 to 1.6. With up 1.2
			// and a buff of 50, up becomes 1.8 and is clamped to 1.6. With a buff of -70, up
			// becomes 0.36 and is raised to 0.4.
			up += up * GetBuff(E_BUFF_TYPE.AttackSpeed).fSkillVal * 0.01f;
			if (up < 0.4f)
				up  = 0.4f;

			if (up >1.6f)
				up = 1.6f;
			animControler.SetInfo("attack01", up);
			animControler.SetInfo("attack02", up);
			animControler.SetInfo("attack03", up);
		}
	}
	
	public AnimationControler animControler {
		get {
			return _animControler;
		}
	}
	
	/// <summary>
	/// Runs before Start, so the animation controller, the Eye transform and HudTextPivot are ready
	/// before Init and LoadEffect need them.
	/// </summary>
	void Awake()
    {
		// Unity appends "(Clone)" to the names of instantiated objects, and this removes it so the
		// name matches the prefab.
		name =  name.Replace("(Clone)", string.Empty);

		_animControler = GetComponent<AnimationControler>();
		if (_animControler == null)
			_animControler = gameObject.AddComponent<AnimationControler>();
		_animControler.Load();
		BiSingleton<EffectMgr>.Instance.LoadByActorData(this);

		m_Transform = transform;
		EyeTm = BiUtil.FindChild(transform, "Eye");
		HudTextPivot = transform.Find("HUD");

		// Hook for subclasses that runs at the end of Awake, before any Start.
		PrevInit();
    }
	void Start()
	{
		// The CharacterController is cached here and not in Awake, so the radius property falls
		// back to the CapsuleCollider until Start has run.
		m_CharacterController = GetComponent<CharacterController>();
		m_NavMeshObs = gameObject.GetComponent<NavMeshObstacle>();
		if(m_NavMeshObs != null)
			m_NavMeshObs.carving = false;

		DameageDistance = 0.6f;

		// The damage body is the child carrying a Body component. Failing that, it is the "Bip001
		// Spine" bone, which gets a Body component added. When neither exists, DameageBody stays
		// null and the hit-effect methods return early.
		if(GetComponentInChildren<Body>() != null)
			DameageBody = GetComponentInChildren<Body>().gameObject;
		else
		{
			Transform body = BiUtil.FindChild(this.transform, "Bip001 Spine");
			if(body != null)
			{
				body.gameObject.AddComponent<Body>();
				DameageBody = body.gameObject;
			}
		}
		this.currentanimationname = "idle01";
		Init();
	}

	public virtual void PrevInit()
	{
		
	}

	public virtual void Init()
	{
		LoadEffect();
	}
	/// <summary>
	/// Outside town, the old team circle is destroyed and a new one is created from m_TeamCircle:
	/// index 0 for Blue and index 1 for any other team. In town, only the team field changes.
	/// </summary>
	public void SetTeam( E_TEAM team )
	{
		m_eTeam = team;

		if(gamemanager.Instance.IsTown() == false)
		{
			if(m_shadow != null)
				Destroy(m_shadow);

			GameObject shadow;
			if(m_eTeam == E_TEAM.Blue)
				shadow = gamemanager.Instance.m_TeamCircle[0];	
			else
				shadow = gamemanager.Instance.m_TeamCircle[1];
			if(shadow != null)
			{
				m_shadow = (GameObject)GameObject.Instantiate(shadow);
				m_shadow.name = "Circle";
				m_shadow.transform.parent = gameObject.transform;
				m_shadow.transform.localPosition = Vector3.zero;
				m_shadow.transform.localRotation = Quaternion.identity;
				m_shadow.layer = LayerMask.NameToLayer("GoInDungeon");
			}
		}
	}
	/// <summary>
	/// Quit unloads unused assets and destroys the HP UI, while OnDisable only hides it so it can
	/// be shown again on re-enable.
	/// </summary>
	void OnDestroy()
	{
		Quit();
	}	
	void OnDisable()
	{
		if(m_HpUI != null)
			m_HpUI.SetActive(false); 
	}

	protected virtual void Quit()
	{
		Resources.UnloadUnusedAssets();

		if(m_HpUI != null)
			Destroy(m_HpUI);
	}	

	/// <summary>
	/// Restarting the named coroutine resets the five-second timer, so repeated calls extend the
	/// bonus instead of stacking it.
	/// </summary>
	public void AddCriBuffer()
	{
		m_AddCriticalChange = 10.0f;
		StopCoroutine("UpdateCriBuffer");
		StartCoroutine("UpdateCriBuffer");
	}

	IEnumerator UpdateCriBuffer() 
	{ 
		yield return new WaitForSeconds(5.0f);
		m_AddCriticalChange = 0.0f;
	}	
	
	/// <summary>
	/// Buffs to remove are collected first and removed after the loop, so the indices used by
	/// ApplyBuffStatus and ClearBuffStatus stay valid while the list is walked. Passive buffs keep
	/// counting down below zero but are never removed here. Example: a buff with 0.01 s left at a
	/// 0.016 s frame reaches -0.006, gets its last tick, and is then cleared and removed.
	/// </summary>
	public virtual void UpdateBuffStatus()
	{		
		List<BUFF_STATUS> lst = new List<BUFF_STATUS>();

		for(int i = 0; i < m_LstBuff.Count; ++i)
		{
            m_LstBuff[i].fLifeTime -= Time.deltaTime;
			ApplyBuffStatus(i);
			if(m_LstBuff[i].fLifeTime <= 0)
			{
				if(m_LstBuff[i].isPassive == true)
					continue;
				ClearBuffStatus(i);
				lst.Add(m_LstBuff[i]);
			}
		}
		
		foreach(BUFF_STATUS buff in lst)
		{
			buff.Clear();
			m_LstBuff.Remove(buff);
		}        
	}

    /// <summary>
    /// Undoes the side effects of the buff at the index before it leaves the list. Invisibility
    /// fades back in at an alpha rate of 0.3 per second, which takes about 3.3 s, and the invisible
    /// state flag is cleared. An all-animation speed buff sets every clip back to 1 and then
    /// reapplies attack speed.
    /// </summary>
    public virtual void ClearBuffStatus(int index)
	{
		if(m_LstBuff[index].eType == E_BUFF_TYPE.InVisible)
        {
			SetVisible(true, 0.3f);
			ClearActorState(E_ACTOR_STATE.invisible);
		}

		if(m_LstBuff[index].eType == E_BUFF_TYPE.IncSpeedAllAni )
		{
			foreach (AnimationState state in animation)
			{
				float up = 1.0f;
				animControler.SetInfo(state.name,  up);
			}	
			UpdateAttackSpeed();
		}

		if(m_LstBuff[index].eType == E_BUFF_TYPE.AttackSpeed )
		{
			UpdateAttackSpeed();
		}
	}

	/// <summary>
	/// The enum value is used directly as an index into HitEffects. Values past the end of the
	/// array spawn nothing.
	/// </summary>
	public void OnDameageEffect(DameageEffectType eDameageEffectType)
	{
		if(DameageBody == null)
			return;

		Vector3 lookatpos = DameageBody.transform.position;

		if((int)eDameageEffectType >= gamemanager.Instance.HitEffects.Length)
		{	
			return;
		}

		GameObject hitObj = (GameObject)Instantiate(gamemanager.Instance.HitEffects[(int)eDameageEffectType],  lookatpos, Quaternion.identity);
		if(hitObj != null)
		{
			hitObj.transform.position = lookatpos;
			HitEffect hiteffect = hitObj.GetComponent<HitEffect>();
			if(hiteffect != null)
				hiteffect.enabled = true;

			hitObj.layer = LayerMask.NameToLayer("GoInDungeon");
		}
	}

	public void OnDameageEffect(Vector3 lookatpos)
	{
		if(DameageBody == null)
			return;

		// Brood spawns two effects. The first is the first entry of HitEffects, placed
		// DameageDistance toward the camera and turned to face it. The second is the Brood entry,
		// placed at the body and rotated 90 degrees on X with the actor's yaw. Any other type
		// spawns its own entry once at the camera-side point.
		if(dameageeffecttype == DameageEffectType.Brood)
		{
			lookatpos = DameageBody.transform.position + (BiSingleton<CameraMgr>.Instance.gameCamera.transform.position - DameageBody.transform.position).normalized * DameageDistance; 		   
			float angle = -Mathf.Atan2(lookatpos.z, lookatpos.x) * 180.0f / Mathf.PI - 90.0f;
			if(gamemanager.Instance.HitEffects.Length > 0)
			{
				GameObject effobj = (GameObject)Instantiate(gamemanager.Instance.HitEffects[0], lookatpos,  Quaternion.identity);
				if(effobj != null)
				{
					effobj.transform.position = lookatpos;
					effobj.transform.LookAt(BiSingleton<CameraMgr>.Instance.gameCamera.transform);
					effobj.GetComponent<HitEffect>().enabled = true;
					effobj.layer = LayerMask.NameToLayer("GoInDungeon");
				}
			}

			lookatpos = DameageBody.transform.position;
			if(gamemanager.Instance.HitEffects.Length > (int)dameageeffecttype)
			{
				GameObject effobj2 = (GameObject)Instantiate(gamemanager.Instance.HitEffects[(int)dameageeffecttype], lookatpos,  Quaternion.Euler(new Vector3(90, this.transform.localRotation.eulerAngles.y, 0)));
				if(effobj2 != null)
				{
					effobj2.GetComponent<HitEffect>().enabled = true;
					effobj2.layer = LayerMask.NameToLayer("GoInDungeon");
				}
			}
		}else{

			lookatpos = DameageBody.transform.position + (BiSingleton<CameraMgr>.Instance.gameCamera.transform.position - DameageBody.transform.position).normalized * DameageDistance; 		   

			if(gamemanager.Instance.HitEffects.Length > (int)dameageeffecttype)
			{
				GameObject effobj = (GameObject)Instantiate(gamemanager.Instance.HitEffects[(int)dameageeffecttype], lookatpos,  Quaternion.identity);
				if(effobj != null)
				{
					effobj.transform.position = lookatpos;
					effobj.GetComponent<HitEffect>().enabled = true;
					effobj.layer = LayerMask.NameToLayer("GoInDungeon");
				}
			}
		}
	}

	/// <summary>
	/// Always uses the Critical entry of HitEffects at the camera-side point, and starts the first
	/// child particle system explicitly.
	/// </summary>
	public void OnCriticalDameageEffect()
	{
		if(DameageBody == null)
			return;
		
		Vector3 lookatpos = DameageBody.transform.position + (BiSingleton<CameraMgr>.Instance.gameCamera.transform.position - DameageBody.transform.position).normalized * DameageDistance; 

		GameObject effobj = null;
		effobj = (GameObject)Instantiate(gamemanager.Instance.HitEffects[(int)DameageEffectType.Critical], lookatpos,  Quaternion.identity);

		effobj.layer = LayerMask.NameToLayer("GoInDungeon");
		if(effobj != null)
		{
			effobj.transform.position = lookatpos;
			effobj.GetComponent<HitEffect>().enabled = true;
			
			ParticleSystem Pobj = effobj.GetComponentInChildren<ParticleSystem>();
			if(Pobj != null)
				Pobj.Play();
		}	
	}

	public virtual void OnSkillDameage(SkillDamageInfo cSkillDamageInfo, bool useeffect = true, bool useShake = true)
	{
	}

	/// <summary>
	/// When a buff with the same type and skill ID already exists, only its lifetime is refreshed,
	/// so re-casting a skill does not stack its value. Otherwise, for a non-passive buff, an effect
	/// prefab is chosen, spawned and positioned. Then every new buff, passive or not, gets its
	/// visibility and animation-speed side effects applied, its base value recorded and is appended
	/// to the list.
	/// </summary>
	public virtual void SetBuffStatus(BUFF_STATUS pBuffStatus, string effName = null, E_BUFF_POS eBuffPOs = E_BUFF_POS.None)
	{
		BUFF_STATUS pLocalbuf = GetBuffID(pBuffStatus.eType, pBuffStatus.nSkillID);
		if(pLocalbuf != null)	 
		{
            pLocalbuf.fLifeTime = pBuffStatus.fLifeTime;
            return;
		}
			
		BUFF_STATUS pbuf = GetBuff( pBuffStatus.eType );
		int nIndex = GetBufferIndex( pBuffStatus.eType );
		if( pBuffStatus.isPassive == false )
		{
			if(pBuffStatus != null)
			{
				GameObject buffeffPrefab;
				bool bossBuff = false;
				// In battle mode, skill IDs 9998 and 9999 get no effect prefab at all.
				if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
				{
					switch(pBuffStatus.nSkillID)
					{
					case 9998:
					case 9999:
						bossBuff = true;
						break;
					}
				}
				if (!bossBuff) {
					if (effName == null) {
						// Without an explicit effect name, the prefab comes from the debuff or
						// buff dictionary, keyed by buff type, depending on IsDebuffType. A type
						// missing from the dictionary gets no visual.
						if (this.IsDebuffType(pBuffStatus)) {
							if (gamemanager.Instance.m_DicDeBuffEffect.ContainsKey ((int)pBuffStatus.eType)) {
								buffeffPrefab = gamemanager.Instance.m_DicDeBuffEffect [(int)pBuffStatus.eType];
							} else {
								buffeffPrefab = null;
							}	
						} else {
							if (gamemanager.Instance.m_DicBuffEffect.ContainsKey ((int)pBuffStatus.eType)) {
								buffeffPrefab = gamemanager.Instance.m_DicBuffEffect [(int)pBuffStatus.eType];
							} else {
								buffeffPrefab = null;
							}
						}
					} else {
						buffeffPrefab = BiSingleton<EffectMgr>.Instance.GetEffect (effName, false);
					}	
				} else {
					buffeffPrefab = null;
				}

				if(buffeffPrefab != null)
				{
					GameObject newBuffobj = null;
					// A visual is spawned only when no live buff of this type exists yet, so a
					// second skill with the same buff type adds a list entry without a second
					// effect. RemoveEffectNew is given the buff's lifetime.
					if(IsBuff(pBuffStatus.eType) == false)
					{
						newBuffobj = (GameObject)Instantiate(buffeffPrefab);
						newBuffobj.layer = LayerMask.NameToLayer("GoInDungeon");
						newBuffobj.transform.parent = transform;
						newBuffobj.transform.localPosition = Vector3.zero;
						newBuffobj.transform.localRotation = buffeffPrefab.transform.localRotation;
						newBuffobj.AddComponent<RemoveEffectNew>().m_LifeTime = pBuffStatus.fLifeTime;
						pBuffStatus.goEffect = newBuffobj;
					}

					// Stat-type buffs are shown at head height, which is the HUD pivot or 0.1
					// above the root, and resource and attribute buffs are shown at 0.1 above the
					// root. A named effect with Head or Foot then overrides this placement.
					switch(pBuffStatus.eType)
					{
						case E_BUFF_TYPE.WeaponDamagePecent :
						case E_BUFF_TYPE.WeaponDamage :
						case E_BUFF_TYPE.CriticalHitChance :
						case E_BUFF_TYPE.CriticalDamage :
						case E_BUFF_TYPE.AttackSpeed :
						case E_BUFF_TYPE.HitRate :
						case E_BUFF_TYPE.Defence :
						case E_BUFF_TYPE.DefenceSec :
						case E_BUFF_TYPE.DamagePercent :
					case E_BUFF_TYPE.MoveSpeed:
					case E_BUFF_TYPE.KillDecCoolTime:
                    case E_BUFF_TYPE.Silence:
							if(newBuffobj != null)
							{
								if(HudTextPivot != null)
									newBuffobj.transform.localPosition = HudTextPivot.transform.localPosition;
								else
									newBuffobj.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
							}
							break;
							
						case E_BUFF_TYPE.Hp :
						case E_BUFF_TYPE.RecoveryHpPerSecond :
						case E_BUFF_TYPE.FireResi :
						case E_BUFF_TYPE.ColdResi :
						case E_BUFF_TYPE.ThunderResi :
						case E_BUFF_TYPE.PoisonResi :
						case E_BUFF_TYPE.HolyResi :
						case E_BUFF_TYPE.DarkResi :
						case E_BUFF_TYPE.IncStrengh :
						case E_BUFF_TYPE.IncDexterity :
						case E_BUFF_TYPE.IncInteligence :
						case E_BUFF_TYPE.IncVitality:
							if(newBuffobj != null)
								newBuffobj.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
						break;
					}
					if(effName != null)
					{
						if(newBuffobj != null)
						{
							if(eBuffPOs == E_BUFF_POS.Head)
							{
								if(HudTextPivot != null)
									newBuffobj.transform.localPosition = HudTextPivot.transform.localPosition;
								else
									newBuffobj.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
							}
							else if(eBuffPOs == E_BUFF_POS.Foot)
								newBuffobj.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
						
						}
					}
				}
			}

			if(pBuffStatus.eType == E_BUFF_TYPE.InVisible)
				AddActorState(E_ACTOR_STATE.invisible);
		}

		{
			if(pBuffStatus != null)
			{
				if(pBuffStatus.eType == E_BUFF_TYPE.InVisible)
					SetVisible(false, 0.3f);

				if(pBuffStatus.eType == E_BUFF_TYPE.IncSpeedAllAni )
				{
					foreach (AnimationState state in animation)
					{
						float up = 1.0f;
						if ((state.name == "attack01") || (state.name == "attack02") ||  (state.name == "attack03"))
						{
							// Attack clips first take the attack-speed stat and then the buff
							// percentage, while other clips take only the buff. Example:
							// m_AttackSpeed 0.2 and a value of 30 give 1.2 × 1.3 = 1.56 for
							// attacks and 1.3 for the rest, all clamped to 0.4 to 1.6.
							up += up * m_AttackSpeed;	
							up += up * pBuffStatus.fSkillVal * 0.01f;		
						}
						else
						{
							up += up * pBuffStatus.fSkillVal * 0.01f;	
						}
						if (up < 0.4f)
							up = 0.4f;
						
						if (up > 1.6f)
							up = 1.6f;
						
						animControler.SetInfo(state.name,  up);

					}					
				}

				// fSkillValBase keeps the starting value. The per-second buffs grow fSkillVal by
				// this amount on each tick, and IsDebufState and ClearDeBuf test its sign.
				pBuffStatus.fSkillValBase = pBuffStatus.fSkillVal;
				m_LstBuff.Add(pBuffStatus);
			}
		}
	}

	/// <summary>
	/// Turns each effect slot of a skill hit into a new buff. The tick interval defaults to 1 s
	/// when EffectTic is not positive. Self and ally effects apply only to actors on the caster's
	/// team, and enemy effects apply only to actors on other teams.
	/// </summary>
	public void CheckBuff(SkillDamageInfo cSkillDamageInfo)
	{
		for( int i=0; i<skillinfo.MAX_SKILL_EFFECT; ++i )
		{
			if(cSkillDamageInfo.eEffectType[i] == 0 && cSkillDamageInfo.nEffectLifeTime[i] <= 0)
			{
				continue;
			}

			BUFF_STATUS cBuffStatus = new BUFF_STATUS();

			cBuffStatus.nSkillID		= cSkillDamageInfo.skillid;
			cBuffStatus.goAttacker		= cSkillDamageInfo.goShotter;
			cBuffStatus.fLifeTime 		= cSkillDamageInfo.nEffectLifeTime[i];
			cBuffStatus.fSkillVal 		= cSkillDamageInfo.nEffectValue[i];
			cBuffStatus.eDamageType		= cSkillDamageInfo.DamageType;

			if(cSkillDamageInfo.EffectTic[i] > 0)
				cBuffStatus.fGapTime	= cSkillDamageInfo.EffectTic[i];
			else
				cBuffStatus.fGapTime	= 1.0f;
			cBuffStatus.fBaseLifeTime = cBuffStatus.fLifeTime;
			cBuffStatus.eType			= (E_BUFF_TYPE)cSkillDamageInfo.eEffectType[i];



			switch(cBuffStatus.eType)
			{
			case E_BUFF_TYPE.Silence:
				// Silence uses its effect value as its duration instead of the listed lifetime.
				cBuffStatus.fLifeTime = cBuffStatus.fSkillVal;
				cBuffStatus.fBaseLifeTime = cBuffStatus.fSkillVal;

				break;
			}
			
			if(cSkillDamageInfo.TargetType[i] == E_SKILL_TARGET_TYPE.Me || cSkillDamageInfo.TargetType[i] == E_SKILL_TARGET_TYPE.Ally)
			{
				if(cSkillDamageInfo.m_eTeam == this.m_eTeam)
					SetBuffStatus(cBuffStatus, null );
			}
			else if(cSkillDamageInfo.TargetType[i] == E_SKILL_TARGET_TYPE.Enemy || cSkillDamageInfo.TargetType[i] == E_SKILL_TARGET_TYPE.AllEnemy)
			{
				// The caster's current weapon damage is copied into the buff, so later damage
				// ticks use the value from the moment of the hit.
				if(cSkillDamageInfo.eEffectType[i] == E_SKILL_EFFECT_TYPE.WeapnDamagePercentPerSec)
					cBuffStatus.fSkillValExt = cSkillDamageInfo.goShotter.GetComponent<Actor>().m_fWeaponDamage;
				
				if(cSkillDamageInfo.m_eTeam != this.m_eTeam)
					SetBuffStatus(cBuffStatus, null );
			}

		}
	}

	/// <summary>
	/// Base implementation returns 0; subclasses compute the real damage, and the periodic damage
	/// buff in ApplyBuffStatus relies on that.
	/// </summary>
	public virtual float GetDamageCalc(float fWeaponDamage, ref bool bCritical, E_DAMAGE_TYPE eDamageType, GameObject goAttacker
	                                   , E_SKILL_EFFECT_TYPE[] eEffectType = null, float[] nEffectLifeTime = null, float[] nEffectValue = null)
	{ return 0; }

	public virtual void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
	{
	}

	public virtual void OnAddDamage(float fDamage, GameObject attacker)
	{
		
	}

	/// <summary>
	/// Takes a comma-separated list of sound IDs and plays one picked at random; Random.Range with
	/// ints excludes the upper bound. A single ID is parsed as it stands, and an empty list plays
	/// ID 0.
	/// </summary>
	public void onPlaySound( string soundid )
	{
		string[] soundidList = soundid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		int soundnum = 0;
		if(soundidList.Length > 1)
		{
			soundnum = int.Parse(soundidList[UnityEngine.Random.Range(0, soundidList.Length )]);
		}
		else if(soundidList.Length == 1)
		{
			if(string.IsNullOrEmpty(soundidList[0]) == false)
			{
				if(int.TryParse(soundidList[0], out soundnum))
				{
					soundnum = int.Parse(soundidList[0]);
				}
			}
		}

		BiSingleton<SoundManager>.Instance.Play(soundnum, gameObject);
	}

	public virtual bool IsPassive(E_PASSIVE_SKILL ePassive)
	{
		return false;
	}

	public virtual PassiveSkillInfo GetPassiveSkill(E_PASSIVE_SKILL ePassive)
	{
		return null;
	}

	/// <summary>
	/// Any non-zero argument sets the NoDamage state, and zero clears it.
	/// </summary>
	public void OnIgnorDamage(int ignorDamage)
	{
		if(ignorDamage == 0)
			ClearActorState(E_ACTOR_STATE.NoDamage);
		else
			AddActorState(E_ACTOR_STATE.NoDamage);
	}

	/// <summary>
	/// Reverses ChangeGrayShader by finding the shader with "_Gray" removed from its name.
	/// Renderers whose shader has no such counterpart are left as they are. Reading .material gives
	/// each renderer its own material instance.
	/// </summary>
	public void ChangeOrgShader()
	{
		SkinnedMeshRenderer[] listSkinRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] listRenderer = gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0 ; i < listSkinRenderer.Length ; i++)
		{
			Shader sh = Shader.Find(listSkinRenderer[i].material.shader.name.Replace("_Gray", string.Empty));
			if(sh == null)
				continue;
			listSkinRenderer[i].material.shader = sh;
		}
		for (int i = 0 ; i < listRenderer.Length ; i++)
		{
			Shader sh = Shader.Find(listRenderer[i].material.shader.name.Replace("_Gray", string.Empty));
			if(sh == null)
				continue;
			listRenderer[i].material.shader = sh;
		}
	}

	/// <summary>
	/// Switches each child renderer to the shader named with a "_Gray" suffix and sets _GrayPower.
	/// Renderers without such a variant are skipped.
	/// </summary>
	public void ChangeGrayShader(float grayPower)
	{
		SkinnedMeshRenderer[] listSkinRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] listRenderer = gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0 ; i < listSkinRenderer.Length ; i++)
		{
			Shader sh = Shader.Find(listSkinRenderer[i].material.shader.name + "_Gray");
			if(sh == null)
				continue;
			listSkinRenderer[i].material.shader = sh;
			listSkinRenderer[i].material.SetFloat("_GrayPower", grayPower);
		}
		for (int i = 0 ; i < listRenderer.Length ; i++)
		{
			Shader sh = Shader.Find(listRenderer[i].material.shader.name + "_Gray");
			if(sh == null)
				continue;
			listRenderer[i].material.shader = sh;
			listRenderer[i].material.SetFloat("_GrayPower", grayPower);
		}
	}

	public void angryoutlinesetmaterial(GameObject curobj, bool outline)
	{
		angryoutlinesetmaterial(curobj, outline, new Color(214/255.0f, 0.0f, 0.0f, 1.0f));
	}
	
	/// <summary>
	/// Writes the color into _MulColor on every child mesh and skinned mesh material of this actor.
	/// The one-argument-shorter overload passes a red of 214/255.
	/// </summary>
	public void angryoutlinesetmaterial(GameObject curobj, bool outline, Color color)
	{
		SkinnedMeshRenderer[] listSkinRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] listRenderer = gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0 ; i < listSkinRenderer.Length ; i++)
		{
			listSkinRenderer[i].material.SetColor("_MulColor", color);
		}
		for (int i = 0 ; i < listRenderer.Length ; i++)
		{
			listRenderer[i].material.SetColor("_MulColor", color);
		}
	}

	private float m_defaultspeed;
	private float m_dontmovetime;
	public GameObject RootEffect;

	/// <summary>
	/// Counts m_dontmovetime down while it is positive. When it reaches zero, the saved speed is
	/// restored and the root effect is destroyed.
	/// </summary>
	public void Update()
	{
		if(m_dontmovetime>0)
		{
			m_dontmovetime-=Time.deltaTime;
			if(m_dontmovetime<=0)
			{
				m_dontmovetime = 0;
				m_speed = m_defaultspeed;
				if(RootEffect != null)
				{
					Destroy(RootEffect);
				}
			}
			
		}
	}
	

	/// <summary>
	/// The speed in effect now is saved and restored later; a second call while already rooted
	/// keeps the speed saved before the first. The restart of the coroutine keeps only the latest
	/// duration.
	/// </summary>
	public void DontMove(float dontmovetime, GameObject effect)
	{
		if(m_speed != 0)
			m_defaultspeed = m_speed;
		m_speed = 0; 
		
		if(RootEffect != null)
		{
			Destroy(RootEffect);
		}
		RootEffect = GameObject.Instantiate(effect, transform.position, transform.localRotation) as GameObject;
		RootEffect.layer = LayerMask.NameToLayer("GoInDungeon");
		
		StopCoroutine("ResetDontMove");
		StartCoroutine("ResetDontMove", dontmovetime); 
	}
	
	/// <summary>
	/// Restores the speed saved by DontMove once the delay passes. The root effect itself is left
	/// in place.
	/// </summary>
	IEnumerator ResetDontMove(float time)
	{
		yield return new WaitForSeconds(time);

		m_speed = m_defaultspeed;
	}

	/// <summary>
	/// Each value is an index into gamemanager's HitEffects array, so the order must match that
	/// array.
	/// </summary>
	public enum DameageEffectType
	{
		None = -1,
		Circle = 0,
		Brood = 1,
		Critical = 2,
		Baku_Cleaver01_Hit = 3,
		Hawkeye_Eagle_Hit01 = 4,
	}

	public void DamageEffect( bool bCritical, Vector3 lookatposition )
	{
		if(bCritical == true)
			OnCriticalDameageEffect();
		else
			OnDameageEffect( lookatposition );
	}

	/// <summary>
	/// Spawns the entry of SkillTypeHitEffects indexed by damage type, offset DameageDistance from
	/// the body toward the CameraMgr object. A HitEffect component is added when the prefab lacks
	/// one.
	/// </summary>
	public void DamageEffectBySkillType( E_DAMAGE_TYPE eDamageType )
	{
		if(DameageBody == null)
			return;

		Vector3 lookatpos = DameageBody.transform.position + (BiSingleton<CameraMgr>.Instance.transform.position - DameageBody.transform.position).normalized * DameageDistance;

		if((int)eDamageType >= gamemanager.Instance.SkillTypeHitEffects.Length)
								return;


		GameObject HitObj = (GameObject)Instantiate(gamemanager.Instance.SkillTypeHitEffects[(int)eDamageType],  lookatpos, Quaternion.identity);
		if(HitObj != null)
		{
			HitObj.transform.position = lookatpos;

			if( HitObj.GetComponent<HitEffect>() == null )
				HitObj.AddComponent<HitEffect>();

			HitObj.GetComponent<HitEffect>().enabled = true;
			HitObj.layer = LayerMask.NameToLayer("GoInDungeon");
		}
	}

	/// <summary>
	/// The value is cast to int, so 12.7 shows as 12. Screen coordinates are moved to a centered
	/// origin and scaled to a 720-pixel-high reference. Example: on a 1920×1080 screen, a pivot at
	/// (1500, 700) becomes (540, 160) × 0.667, which is about (360, 107).
	/// </summary>
	public virtual void CreateHud(float fValue, putnum.PutnumType ePutnumType)
	{
		if(BiSingleton<UIMgr>.Instance.currentCamera == null || HudTextPivot == null)
		{
            return;
		}
        
        Transform mRoot = BiSingleton<UIMgr>.Instance.nameRoot;
        GameObject hudobj = ((GameObject)Instantiate(gamemanager.Instance.putnumobj));
		hudobj.transform.parent = mRoot;
		hudobj.transform.localPosition = Vector3.zero;
		hudobj.transform.localScale = Vector3.one;
		
        NumerObj tPutnum = hudobj.GetComponent<NumerObj>();
		tPutnum.CreateMesh((int)fValue, ePutnumType);

	 	float pixelratio = 720.0f / Screen.height;
		
        Vector3 pos = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint( HudTextPivot.position );
        pos = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0) * pixelratio;
	
		hudobj.transform.localPosition = pos;
        BiUtil.LayerChange(hudobj.transform, "UI");
	}

	/// <summary>
	/// Damage is shown as a negative number; bCritical is not read, and the popup type comes from
	/// the caller.
	/// </summary>
	public void DamageHud(bool bCritical, float fDamage, putnum.PutnumType ePutnumType)
	{
			CreateHud(-(fDamage), ePutnumType);
	}
	
	/// <summary>
	/// Only the first entry of the type decides the answer. A passive buff always counts, and any
	/// other counts only while IsLife is true.
	/// </summary>
	public bool IsBuff( E_BUFF_TYPE eBuff)
	{
		for(int i = 0; i < m_LstBuff.Count; i++)
		{
			if(m_LstBuff[i].eType == eBuff)
			{
				if(m_LstBuff[i].isPassive == true)
					return true;

				return m_LstBuff[i].IsLife();
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first index of the type, or 0 when none matches, so a miss looks the same as a
	/// match in the first slot.
	/// </summary>
	public int GetBufferIndex( E_BUFF_TYPE eBuff)
	{
		for(int i = 0; i < m_LstBuff.Count; i++)
		{
			if(m_LstBuff[i].eType == eBuff)
			{
				return i;
			}
		}
		return 0;
	}
	
	public BUFF_STATUS GetBuff(E_BUFF_TYPE eBuff)
	{
		for(int i = 0; i < m_LstBuff.Count; i++)
		{
			if(m_LstBuff[i].eType == eBuff)
			{
				return m_LstBuff[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Matches on both type and skill ID. SetBuffStatus uses this to find a re-cast of the same
	/// buff.
	/// </summary>
	public BUFF_STATUS GetBuffID(E_BUFF_TYPE eBuff, int _skillID)
	{
		for(int i = 0; i < m_LstBuff.Count; i++)
		{
			if(m_LstBuff[i].eType == eBuff && m_LstBuff[i].nSkillID == _skillID)
			{
				return m_LstBuff[i];
			}
		}
		return null;
	}

	void CameraShake(int nType)
	{
	}
	
	public void OnTimeScale(float time)
	{
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
			return;
		
		if (!gamemanager.Instance.isAuto)
			return;		
	}


	//---------------------
	public virtual void SetVisible(bool bVisible)
	{
		// Switches every child renderer on or off, snaps alpha to 1 or 0 and shows or hides the
		// shadow circle.
		SkinnedMeshRenderer[] listRenderers;
		listRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer render in listRenderers)
			render.renderer.enabled = bVisible;

		MeshRenderer[] listRenderers2;
		listRenderers2 = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer render in listRenderers2)
			render.renderer.enabled = bVisible;

		SetAlPha(bVisible==true ? 1.0f : 0.0f);

		SimpleShadowSet(bVisible);
	}

	
	/// <summary>
	/// Here time is the fade rate per second, not a duration: 0.3 takes about 3.3 s for a full
	/// fade. The other overload fades at rate 1 after a delay.
	/// </summary>
	public void SetVisible(bool flag, float time)
	{
		StartCoroutine(SetVisibleDelay(flag, time, 0));
	}
	
	public void SetVisible(float delayTime, bool flag)
	{
		StartCoroutine(SetVisibleDelay(flag, 1f, delayTime));
	}
	
	/// <summary>
	/// Fading in starts at alpha 0 and adds rate × deltaTime each frame until alpha passes 1, and
	/// fading out runs the other way. The render queue of every material shifts by one each frame,
	/// up while fading out and down while fading in, and at the end SetVisible(bool) fixes the
	/// final state. A rate of 0 sets the target alpha at once without toggling renderers.
	/// </summary>
	private IEnumerator SetVisibleDelay(bool flag, float time, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		float alpha = flag ? 0.0f : 1.0f;
		float addValue = flag ? 1*time : -1*time;
		int addRenderQue = flag ? -1 : 1;
		
		if (addValue == 0)
		{
			SetAlPha(1 - alpha);
			yield break;
		}
		while(true)
		{
			if(flag && alpha > 1.0f) break;
			if(!flag && alpha < 0.0f) break;
			
			alpha += (addValue * Time.deltaTime);
			
			SkinnedMeshRenderer[] skinmesh = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
			
			foreach(SkinnedMeshRenderer skinmeshchild in skinmesh)
			{
				for(int i = 0; i < skinmeshchild.materials.Length; i++)
				{
					skinmeshchild.materials[i].renderQueue += addRenderQue;
					skinmeshchild.materials[i].SetFloat("_Alpha", alpha);
				}
			}
			
			MeshRenderer[] mesh = this.gameObject.GetComponentsInChildren<MeshRenderer>();
			
			foreach(MeshRenderer meshchild in mesh)
			{
				for(int i = 0; i < meshchild.materials.Length; i++)
				{
					meshchild.materials[i].renderQueue += addRenderQue;
					meshchild.materials[i].SetFloat("_Alpha", alpha);
				}
			}	
	
			 yield return null;
		}
		
		SetVisible(flag);
	}
	
	/// <summary>
	/// Sets _Alpha on every material of every child mesh and skinned mesh renderer.
	/// </summary>
	public virtual void SetAlPha( float AlPha )
	{
		SkinnedMeshRenderer[] skinmesh = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skinmeshchild in skinmesh)
		{
			foreach( Material mat in skinmeshchild.materials)
			{
				mat.SetFloat("_Alpha", AlPha);
			}
		}

		MeshRenderer[] mesh = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer meshchild in mesh)
		{
			foreach( Material mat in meshchild.materials)
			{
				mat.SetFloat("_Alpha", AlPha);
			}
		}
	}	

	public virtual void AttackedPull()
	{
		
	}

	public Color BodyColor {get { return m_Color; } set { m_Color = value; } }
	/// <summary>
	/// Writes _AddColor on each child renderer's material; ReturnBaseColor sets it back to black
	/// after a delay.
	/// </summary>
	public void setcolor(Color col)
	{
		SkinnedMeshRenderer[] listSkinRenderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] listRenderer = gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0 ; i < listSkinRenderer.Length ; i++)
		{
			listSkinRenderer[i].material.SetColor("_AddColor", col);
		}
		for (int i = 0 ; i < listRenderer.Length ; i++)
		{
			listRenderer[i].material.SetColor("_AddColor", col);
		}
	}


	/// <summary>
	/// HP recovery is a percentage of full HP and only heals a living actor. Example: full HP 1000
	/// and a value of 15 heal 150, capped at full, and the popup shows 150 even when capped. MP
	/// recovery is a flat amount capped at full MP.
	/// </summary>
	public virtual  void CheckRecoverySkill(E_SKILL_EFFECT_TYPE[] eEffectType, float[] nEffectLifeTime, float[] nEffectValue)
	{
		for( int i=0; i<skillinfo.MAX_SKILL_EFFECT; ++i )
		{
			switch(eEffectType[i])
			{
			case E_SKILL_EFFECT_TYPE.RecoveryHp:
				if (m_hp>0 && IsActorState(E_ACTOR_STATE.Death) == false)
				{
					m_hp += m_fullhp * nEffectValue[i] * 0.01f;
					if(m_hp > m_fullhp)
						m_hp = m_fullhp;
					RefreshUIHp();
					CreateHud( m_fullhp * nEffectValue[i] * 0.01f, putnum.PutnumType.HealType );
				}
				break;
			case E_SKILL_EFFECT_TYPE.RecoveryMP:
				m_mp += nEffectValue[i];
				if(m_mp > m_fullmp)
					m_mp = m_fullmp;
				break;
			case E_SKILL_EFFECT_TYPE.DecAllCoolTimeAtCompleteCondition:
				DecCoolDown(nEffectValue[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Called once per frame for each buff by UpdateBuffStatus. The periodic types count deltaTime
	/// and act on the first frame past fGapTime, then reset the counter to 0 and discard the
	/// leftover time.
	/// </summary>
	public virtual void ApplyBuffStatus(int nIndex)
	{
		BUFF_STATUS  Buf = m_LstBuff[nIndex];
		switch(Buf.eType)
		{
		case E_BUFF_TYPE.WeaponDamageSec:
			if(Buf.nSkillID == 9998 || Buf.nSkillID == 9999)
				Debug.Log(this.gameObject.name+"(E_BUFF_TYPE.WeaponDamageSec + Time.deltaTime) : "+(Buf.fGapTimeCheck)+" + "+(Time.deltaTime)+" = "+(Buf.fGapTimeCheck + Time.deltaTime));
			Buf.fGapTimeCheck += Time.deltaTime;
			if(Buf.fGapTimeCheck > Buf.fGapTime)
			{
				Buf.fGapTimeCheck = 0;
				// The amount added grows on every tick: with a base of 5, the ticks add 5, then
				// 10, then 15, for 30 after three ticks. The DefenceSec case below grows defence
				// the same way.
				m_fAddBuffWeaponDamageRate += Buf.fSkillVal;
				Buf.fSkillVal += Buf.fSkillValBase;

			}
			break;
		case E_BUFF_TYPE.DefenceSec:
			Buf.fGapTimeCheck += Time.deltaTime;
			if(Buf.fGapTimeCheck > Buf.fGapTime)
			{
				Buf.fGapTimeCheck = 0;
				m_fDefence += Buf.fSkillVal;
				Buf.fSkillVal += Buf.fSkillValBase;
			}
			break;
		case E_BUFF_TYPE.RecoveryHpPerSecond:
			Buf.fGapTimeCheck += Time.deltaTime;
			if(Buf.fGapTimeCheck > Buf.fGapTime)
			{
				Buf.fGapTimeCheck = 0;
				//hp recover calc
				RefreshUIHp();
				if(Buf.goAttacker == null)
					break;
				// Heals by the caster's weapon damage times the value percent: 200 weapon damage
				// at 10 heals 20. The popup is created before the living check.
				float fWeaponDamage = Buf.goAttacker.GetComponent<Actor>().m_fWeaponDamage;

				CreateHud( fWeaponDamage*Buf.fSkillVal*0.01f, putnum.PutnumType.HealType );
				if(m_hp > 0 && IsActorState(E_ACTOR_STATE.Death) == false)
				{
					m_hp += fWeaponDamage * Buf.fSkillVal * 0.01f;
					if(m_hp > m_fullhp)
						m_hp = m_fullhp;
					RefreshUIHp();
				}
			}
			break;
		case E_BUFF_TYPE.WeapnDamagePercentPerSec:
			
			Buf.fGapTimeCheck += Time.deltaTime;
			if(Buf.fGapTimeCheck > Buf.fGapTime)
			{
				Buf.fGapTimeCheck = 0;
				if(Buf.goAttacker == null)
					break;
				
				// Damage per tick is the weapon damage captured in CheckBuff times the value
				// percent, passed through GetDamageCalc. The attacker's target-HP buffs then add
				// their percentage while this actor is below half HP. Finally, a bonus of 5% per
				// level the attacker is above this actor is applied, clamped to ±80%. Example: 100
				// × 20% = 20, and three levels higher gives 23.
				float DamageValue = Buf.fSkillValExt * Buf.fSkillVal * 0.01f;
				
				bool bCritical = false;
				DamageValue = GetDamageCalc(DamageValue, ref bCritical, E_DAMAGE_TYPE.Physical, Buf.goAttacker, null,null,null);
				
				if(Buf.goAttacker != null && Buf.goAttacker.GetComponent<Actor>() != null)
				{
					float fAddDamageRateEnemyHp = 0;
					for(int i = 0; i < Buf.goAttacker.GetComponent<Actor>().m_LstBuff.Count; i++)
					{
						if(Buf.goAttacker.GetComponent<Actor>().m_LstBuff[i].eType == E_BUFF_TYPE.TargetHpPercentAddDamage)
						{
							if(m_hp/m_fullhp < 0.5 )
							{
								fAddDamageRateEnemyHp+= Buf.goAttacker.GetComponent<Actor>().m_LstBuff[i].fSkillVal;
							}
						}
					}
					
					if(fAddDamageRateEnemyHp > 0)
					{
						DamageValue+=DamageValue*fAddDamageRateEnemyHp*0.01f;
					}	
				}
				
				if(Buf.goAttacker.GetComponent<Actor>() != null)
				{
					float fAddLevelDamage = (Buf.goAttacker.GetComponent<Actor>().m_Level - m_Level) * 5;
					if(fAddLevelDamage > 80)
					{
						fAddLevelDamage = 80;
					}
					else if(fAddLevelDamage < -80)
					{
						fAddLevelDamage = -80;
					}
					DamageValue+= DamageValue * fAddLevelDamage * 0.01f;

				}
				if(m_eTeam == E_TEAM.Blue)
				{
					CreateHud(-DamageValue, putnum.PutnumType.DemageType);
				}else if(bCritical == true)
				{
					CreateHud( -DamageValue, putnum.PutnumType.CriticalSkillHitType );
				}else
				{
					CreateHud( -DamageValue, putnum.PutnumType.Default );
				}

				m_hp -= DamageValue;

                gamemanager.Instance.UpdateStatsData(DamageValue, Buf.goAttacker);
				
                // In sandbag test mode, HP is refilled and the hit is recorded instead of counting
                // down.
                if ( TestManager.Instance.m_SandBag )
                {
                	m_hp = m_fullhp;
                	TestManager.Instance.AddSandbagData( DamageValue, Buf.goAttacker, bCritical, 3);
                }
								
				if(m_hp < 0)
					m_hp = 0;

				RefreshUIHp();
			}
			break;
		
		case E_BUFF_TYPE.DamageMyHpRatePerThreeSec:
			
			Buf.fGapTimeCheck += Time.deltaTime;
			if(Buf.fGapTimeCheck > Buf.fGapTime)
			{
				Buf.fGapTimeCheck = 0;
            
                // Uses current HP, so each tick is smaller: at 10%, 1000 HP loses 100 and then 90.
                float DamageValue = m_hp* Buf.fSkillVal * 0.01f;
				if(DamageValue > 0)
				{
					if(m_eTeam == E_TEAM.Blue)
					{
						CreateHud(-DamageValue, putnum.PutnumType.DemageType);
					}else 
					{
						CreateHud( -DamageValue, putnum.PutnumType.Default );
					}

					m_hp -= DamageValue;

                    gamemanager.Instance.UpdateStatsData(DamageValue, Buf.goAttacker);

                    if ( TestManager.Instance.m_SandBag )
                    {
                    	m_hp = m_fullhp;
                    	TestManager.Instance.AddSandbagData( DamageValue, Buf.goAttacker, false, 4);
                    }
										
					if(m_hp < 0)
						m_hp = 0;
					
					RefreshUIHp();
				}
			}
			break;
		}

		// While this actor is dead and carries a KillDecCoolTime buff, a pet that applied it gets
		// that skill enabled again.
		if( m_hp <= 0 && IsBuff(E_BUFF_TYPE.KillDecCoolTime) )
		{
			BUFF_STATUS killDecCoolTimeBuff = GetBuff( E_BUFF_TYPE.KillDecCoolTime );
			Pet petControll = killDecCoolTimeBuff.goAttacker.GetComponent<Pet>();
			if( petControll != null)
				petControll.SetSkillEnable(killDecCoolTimeBuff.nSkillID, killDecCoolTimeBuff.fSkillVal);
		}
	}
	public IEnumerator ReturnBaseColor(float fTime)
	{
		 yield return new WaitForSeconds( fTime );
		setcolor(Color.black);
	}
	public void ClearActorStateAll()
	{
		m_eActorState = 0;
	}
	
	/// <summary>
	/// E_ACTOR_STATE values are used as bit flags in m_eActorState, so several states can be set at
	/// once. Clearing one flag leaves the others untouched.
	/// </summary>
	public void ClearActorState( E_ACTOR_STATE E_ACTOR_STATE )
	{
		m_eActorState &= ~(uint)E_ACTOR_STATE;
	}
	
	public void AddActorState(E_ACTOR_STATE E_ACTOR_STATE)
	{
		m_eActorState |= (uint)E_ACTOR_STATE;
	}
	
	public bool IsActorState(E_ACTOR_STATE E_ACTOR_STATE)
	{      
		if((m_eActorState & ((uint)E_ACTOR_STATE)) != 0)
			return true;
		return false;
	}

	/// <summary>
	/// The attacker's hit sound type picks the sound, and an attacker without an Actor counts as
	/// type 1. The range types pick one of two consecutive IDs, because the int Random.Range(0, 2)
	/// returns 0 or 1. Unlisted types play nothing.
	/// </summary>
	protected void HitSoundPlay(GameObject goAttacker)
	{
		Actor actor = goAttacker.GetComponent<Actor>();
		int soundType = actor == null ? 1 : actor.m_HitSoundType;
		if(soundType == 1)
		{
			BiSingleton<SoundManager>.Instance.Play(2003 + UnityEngine.Random.Range(0, 2), gameObject);
		}
		else if(soundType == 2)
		{
			BiSingleton<SoundManager>.Instance.Play(2007 + UnityEngine.Random.Range(0, 2), gameObject);
		}
		else if(soundType == 3)
		{
			BiSingleton<SoundManager>.Instance.Play(2111 + UnityEngine.Random.Range(0, 2), gameObject);
		}
		else if(soundType == 4)
		{
			BiSingleton<SoundManager>.Instance.Play(2015 + UnityEngine.Random.Range(0, 2), gameObject);
		}
		else if(soundType == 9)
		{
			BiSingleton<SoundManager>.Instance.Play(2011 + UnityEngine.Random.Range(0, 2), gameObject);
		}
		else if(soundType == 94)
		{
			BiSingleton<SoundManager>.Instance.Play(2101, gameObject);
		}
		else if(soundType == 95)
		{
			BiSingleton<SoundManager>.Instance.Play(2102, gameObject);
		}
		else if(soundType == 96)
		{
			BiSingleton<SoundManager>.Instance.Play(2103, gameObject);
		}
		else if(soundType == 97)
		{
			BiSingleton<SoundManager>.Instance.Play(2104, gameObject);
		}
		else if(soundType == 98)
		{
			BiSingleton<SoundManager>.Instance.Play(2105, gameObject);
		}
		else if(soundType == 99)
		{
			BiSingleton<SoundManager>.Instance.Play(2106, gameObject);
		}
	}

	/// <summary>
	/// Calls Clear on each buff and empties the list, then CalcAbility recomputes stats without
	/// them. ClearBuffStatus is not called here.
	/// </summary>
	public void CleraBuffAll () {
		for (int i = 0; i < m_LstBuff.Count; i++) {
			m_LstBuff [i].Clear ();
		}
		m_LstBuff.Clear ();

		CalcAbility ();
	}

	public virtual void CalcAbility() {}


	/// <summary>
	/// ClearBuffStatus runs before RemoveAt because it reads the entry through the index.
	/// </summary>
	public void ClearDeBuf () {
		int i = 0;
		while( i < m_LstBuff.Count )
		{
			// Debuffs (a negative starting value, or Silence) are removed, except the battle boss
			// buffs (skill IDs 9998 and 9999); each is ended as an expired buff is. RemoveAt keeps
			// the index unchanged so the next entry shifts into slot i and is tested in turn.
			if ( m_LstBuff[i].nSkillID != 9999
				&& m_LstBuff[i].nSkillID != 9998
				&& ( m_LstBuff[i].fSkillValBase < 0
				|| m_LstBuff[i].eType == E_BUFF_TYPE.Silence )
			)
			{
				m_LstBuff [i].Clear ();
				ClearBuffStatus(i);
				m_LstBuff.RemoveAt(i);
			}else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// Turns the actor about the Y axis only, converting the XZ angle from +X into a yaw from +Z. A
	/// target straight ahead on +Z gives yaw 0, and one on +X gives yaw 90.
	/// </summary>
	public void lookenemy(GameObject goTarget)
	{
		if(goTarget != null)
		{
			Quaternion quat = new Quaternion( 0 , 0, 0, 0);
			float dx = goTarget.transform.position.x - m_Transform.position.x;
			float dz = goTarget.transform.position.z - m_Transform.position.z;
			quat.eulerAngles = new Vector3(0, -Mathf.Atan2(dz, dx) * 180 / Mathf.PI + 90, 0);
			transform.rotation = quat;
		}
	}

	/// <summary>
	/// Returns the value of the first effect slot with the given type, or 0 when no slot has it.
	/// </summary>
	public float GetSkillnEffectValue(skillinfo cSkillInfo, E_SKILL_EFFECT_TYPE eSkillEffectType)
	{
	 for (int i = 0; i < SkillData.MAX_SKILL_EFFECT; i++) {
		if (cSkillInfo.eEffectType [i] == eSkillEffectType) {
								return cSkillInfo.nEffectValue [i];
						}
		}
		return 0;
	}
	public virtual void RefreshUIHp( )
	{
	}
	public virtual void SetShadow()
	{
	}

	/// <summary>
	/// Stops as soon as the attacker is on this actor's team. Cooldown cuts apply only when the
	/// attacker is the local player. Life steal heals the living attacker by floor(damage ×
	/// value%): 250 damage at 8 heals 20, capped at full HP.
	/// </summary>
	public void CheckSkillByHit(float fDamage, int nSkillID, E_SKILL_EFFECT_TYPE[] eEffectType, float[] nEffectLifeTime, float[] nEffectValue, GameObject goAttacker)
	{
		if(eEffectType == null)
			return;

		for(int i = 0; i < SkillData.MAX_SKILL_EFFECT; i++)
		{
			if(goAttacker.GetComponent<Actor>().m_eTeam == m_eTeam)
				break;
			
			if(eEffectType[i] == 0 && nEffectLifeTime[i] > 0)
				continue;
			
			switch(eEffectType[i])
			{
			case E_SKILL_EFFECT_TYPE.HitDecCoolTime:
				if(gamemanager.Instance.localplayer.gameObject == goAttacker)
				{
					skillinfo info = DataLoader.m_CharacterSkill.GetSkillInfo(gamemanager.Instance.localplayer.player, nSkillID);
					if(info != null)
					{
						gamemanager.Instance.SkillDelayShortening(info.engname, nEffectValue[i]);
					}
				}
				break;
			case E_SKILL_EFFECT_TYPE.HitDecAllSkillCoolTime:
				if(gamemanager.Instance.localplayer.gameObject == goAttacker)
				{
					skillinfo info2 = DataLoader.m_CharacterSkill.GetSkillInfo(gamemanager.Instance.localplayer.player, nSkillID);
					if(info2 != null)
					{
						gamemanager.Instance.AllSkillDelayClear(info2.engname, nEffectValue[i]);
					}
				}
				break;
			case E_SKILL_EFFECT_TYPE.HIt_Bloodsucking:
				int fDamage2 = Mathf.FloorToInt(fDamage * nEffectValue[i] * 0.01f);;
				if(goAttacker.GetComponent<Actor>().m_hp > 0)
				{
					if(goAttacker.GetComponent<Actor>().m_hp > 0 && goAttacker.GetComponent<Actor>().IsActorState(E_ACTOR_STATE.Death) == false)
					{
						goAttacker.GetComponent<Actor>().m_hp += fDamage2;
						
						if(goAttacker.GetComponent<Actor>().m_hp > goAttacker.GetComponent<Actor>().m_fullhp)
						{
							goAttacker.GetComponent<Actor>().m_hp = goAttacker.GetComponent<Actor>().m_fullhp;
						}
						goAttacker.GetComponent<Actor>().RefreshUIHp();
						goAttacker.GetComponent<Actor>().CreateHud( fDamage2, putnum.PutnumType.HealType );
					}
						
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs only when fDamage would bring HP to zero or below. Cooldown cuts go to the local player
	/// through gamemanager. For other attackers without a Pet component, the cut goes to the
	/// matching entry in the friend skill list, which uses the attacker's Player component. For
	/// pets, every skill in the pet list is cut.
	/// </summary>
	protected virtual void CheckSkillByKill (float fDamage, int nSkillID, E_SKILL_EFFECT_TYPE[] eEffectType, float[] nEffectLifeTime, float[] nEffectValue, GameObject goAttacker)
	{
		if (m_hp - fDamage > 0)	// 사망하지 않으면 넘어감
			return;
		
		if(eEffectType == null)
			return;
		
		for(int i = 0; i < SkillData.MAX_SKILL_EFFECT; i++)
		{
			if(goAttacker.GetComponent<Actor>().m_eTeam == m_eTeam)
				break;
			
			if(eEffectType[i] == 0 && nEffectLifeTime[i] > 0)
				continue;
			
			switch(eEffectType[i])
			{
			case E_SKILL_EFFECT_TYPE.KillDecCoolTime:
				if (m_hp - fDamage <= 0)
				{
					if(gamemanager.Instance.localplayer.gameObject == goAttacker)
					{
						skillinfo info = DataLoader.m_CharacterSkill.GetSkillInfo(gamemanager.Instance.localplayer.player, nSkillID);
						if(info != null)
						{
							gamemanager.Instance.SkillDelayShortening(info.engname, nEffectValue[i]);
						}
					}
					else if (goAttacker.GetComponent<Pet>() == null)
					{
						skillinfo info = DataLoader.m_CharacterSkill.GetSkillInfo( goAttacker.GetComponent<Player>().player, nSkillID);
						if(info != null)
						{
							Dictionary<string , AiSkillInfo> skillList = gamemanager.Instance.GetFriendSkillList(goAttacker);

							foreach(KeyValuePair<string , AiSkillInfo> valueList in skillList)
							{
								if(valueList.Key == info.engname)
								{
									valueList.Value.curcooltime -= nEffectValue[i];
								}
							}
						}
					}
					else // pet!!
					{
						List<AiSkillInfo> skillList = gamemanager.Instance.GetPetSkillList(goAttacker);
						if(skillList != null)
						{
							for(int sk = 0; sk < skillList.Count ; sk++)
							{
								skillList[sk].curcooltime -= nEffectValue[i];
							}
						}}
				}break;
			
			
			case E_SKILL_EFFECT_TYPE.KillDecAllSkillCoolTime:
				if (m_hp - fDamage <= 0)
				{
					if(gamemanager.Instance.localplayer.gameObject == goAttacker)
					{
						// local player all skill decrease!!
						gamemanager.Instance.AllSkillDelayClear(string.Empty, nEffectValue[i]);
					}
					else if (goAttacker.GetComponent<Pet>() == null)
					{
						// aicontroll localplayer all skill decrease
						Dictionary<string , AiSkillInfo> skillList = gamemanager.Instance.GetFriendSkillList(goAttacker);				
						foreach(KeyValuePair<string , AiSkillInfo> valueList in skillList)
						{
							valueList.Value.curcooltime -= nEffectValue[i];
						}
					}
					else // pet!!
					{
						List<AiSkillInfo> skillList = gamemanager.Instance.GetPetSkillList(goAttacker);
						if(skillList != null)
						{	
							for(int sk = 0; sk < skillList.Count ; sk++)
							{
								skillList[sk].curcooltime -= nEffectValue[i];
							}
						}
					}
				}break;
			}
		}
	}		
	/// <summary>
	/// Treats any buff whose starting value was negative as a debuff.
	/// </summary>
	public bool IsDebufState()
	{
		for(int i = 0; i < m_LstBuff.Count; i++)
		{
			if(m_LstBuff[i].fSkillValBase < 0)
			{
				return true;
			}
		}
		return false;
	}
	
	public virtual void DecCoolDown(float fSec)
	{
			
	}
	
	/// <summary>
	/// Loads the miss popup from Resources, parents it to the UI camera and places it with the same
	/// screen mapping as CreateHud.
	/// </summary>
	public void ShowMiss()
	{
		if(HudTextPivot == null)
			return;
        GameObject Resource = Resources.Load("UIItem/MissOBJ") as GameObject;
		GameObject obj = Instantiate(Resource) as GameObject;
        obj.transform.parent = BiSingleton<UIMgr>.Instance.currentCamera.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
			
        NumerObj tPutnum = obj.GetComponent<NumerObj>();
        
        float pixelratio = 720.0f / Screen.height;
			
	 	Vector3 pos = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint( HudTextPivot.position );
        pos = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0) * pixelratio;
			
		obj.transform.localPosition = pos ;

        tPutnum.PlayRandomAnim();
	}

	protected bool checkDodge(GameObject attacker)
	{	
		if(attacker.GetComponent<Actor>() == null)
		{
			return false;
		}
		
		// Dodge starts from the dodge rate minus 2 per level the attacker is above this actor,
		// floored at 0. It is then scaled by this actor's own HitRate buff, capped at 95 and
		// raised to at least 1. Example: rate 20 against an attacker 5 levels higher gives 10, and
		// a HitRate buff of -50 gives 5.
		float fdodgeRate = m_fdodgeRate - (attacker.GetComponent<Actor>().m_Level - m_Level)*2;
		
		if(fdodgeRate < 0)
		{
			fdodgeRate = 0;
		}
		
		if (GetBuff(E_BUFF_TYPE.HitRate) !=null)
		{
			BUFF_STATUS HItrate_buf = GetBuff(E_BUFF_TYPE.HitRate);
			if(fdodgeRate > 0)
			{
				fdodgeRate += fdodgeRate*HItrate_buf.fSkillVal * 0.01f;
			}
		}
		
		if(fdodgeRate > 95)
		{
			fdodgeRate = 95;
		}
		fdodgeRate = System.Math.Max(1, fdodgeRate);
		
		// Random.Range(0, 100) on ints returns 0 to 99, and the test is >=, so a rate of 5 dodges
		// on six rolls out of 100 and the minimum of 1 dodges on two.
		if(fdodgeRate >= UnityEngine.Random.Range(0, 100))
		{
			//회피
			return true;
		}
		return false;
	}

	/// <summary>
	/// Silence is always a debuff. A negative DamagePercent counts as a buff, and any other
	/// negative value counts as a debuff. SetBuffStatus uses this to choose between the buff and
	/// debuff effect dictionaries.
	/// </summary>
	private bool IsDebuffType(BUFF_STATUS  eBuffStatus)
	{
		if(eBuffStatus.eType == E_BUFF_TYPE.Silence)
			return true;
		if(eBuffStatus.eType == E_BUFF_TYPE.DamagePercent && eBuffStatus.fSkillVal < 0)
		{
			return false;
		}
		if(eBuffStatus.fSkillVal < 0)
		{
			return true;
		}
		
		return false;
	}
}
