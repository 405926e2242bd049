/*
 * Controls a pet that shoots an arrow on its basic attack and a skill shot carrying table-driven
 * skill damage, and that attaches an effect for each passive skill. Update starts the skill02 clip
 * on Q and keeps the pet in Frenge, skipping the base update, while skill01 or skill02 plays; then
 * it returns the pet to Idle. onSkill handles only slot 0, which goes to Skill01.
 */
using UnityEngine;

public class Masha : Pet
{
	//for firing point
	public Transform m_ShotPos;
	
	
	public override void PrevInit()
	{
		base.PrevInit();
		
		// Set after base.PrevInit so it overrides the base value.
		m_speed = 2.5f;
	}
	
	public override void Update()
	{
		if(Input.GetKeyDown(KeyCode.Q))
		{
			m_action = Actor.Action.Frenge;
			
			animControler.Play("skill02");
		}
		
		CheckSkill();
		
		
		if(m_action == Action.Frenge)
		{
			if( animControler.IsPlaying("skill01")
				|| animControler.IsPlaying("skill02") )
			{
				return;
			}
			
			SetAction( Action.Idle );
		}
		
		base.Update();
	}
	
	#region//pet for the event of the full day animation
	void onAttack(int type)
	{//I usually attack this event is issued
		float attackdamage =  m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		GameObject goPrefab = BiSingleton<EffectMgr>.Instance.GetEffect("Arrow");

		GameObject goShot = (GameObject)GameObject.Instantiate( goPrefab );
		goShot.transform.position = m_ShotPos.position;
		goShot.layer = LayerMask.NameToLayer("GoInDungeon");
		
		
		Vector3 vec = transform.forward;
		ShotObject so = goShot.GetComponent<ShotObject>();
		// The cloned arrow's ShotObject is enabled and given a flat heading, speed 12 and its
		// owner. The damage type comes from the pet data only when m_Data exists.
		so.enabled = true;
		so.m_dir = new Vector3(vec.x, 0, vec.z);
		so.m_speed = 12;
		so.goShotter = gameObject;
		
		if( m_Data != null )
		{
			so.m_damagetype = (E_DAMAGE_TYPE)m_Data.AtkAtt;
		}
		else
		{
		}
		
		so.m_dameage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		Quaternion effectRotate = new Quaternion(0,0,0,0);
		// The yaw is minus the XZ angle, so a heading along +X gives 0 and one along +Z gives -90.
		// This turns the arrow's local +X onto its heading.
		effectRotate.eulerAngles = new Vector3(0, -Mathf.Atan2(vec.z, vec.x) * 180 / 3.141592f, 0);	
		goShot.transform.localRotation = effectRotate;
	}
	
	void onSkill(int index)
	{
		
		if( m_Data != null )
		{
			if(index == 0)
			{
				Skill01();
			}
		}
		else
		{
		}
		
	}
	void Skill01()
	{
		int Skillid = (gamemanager.Instance.GetPetSkill( gameObject , 0 )).id;
		int Skilllevl = (gamemanager.Instance.GetPetSkill( gameObject , 0 )).level;		
		PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
		
		// Buffed weapon damage times the skill's Damage percent, e.g. 120 with Damage 80 gives 96.
		// The value goes both to the shot and into its SkillDamageInfo.
		float attackdamage =  (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * (attacker.Damage * 0.01f);
		GameObject goPrefab = BiSingleton<EffectMgr>.Instance.GetEffect("mashashot");

		GameObject goShot = (GameObject)GameObject.Instantiate( goPrefab );
		goShot.transform.position = m_ShotPos.position;
		goShot.layer = LayerMask.NameToLayer("GoInDungeon");
		
		
		Vector3 vec = transform.forward;
		ShotObject3 so = goShot.GetComponent<ShotObject3>();
		
		
		so.goShotter = gameObject;
		
		so.m_dameage = attackdamage;
		Quaternion effectRotate = new Quaternion(0,0,0,0);
		effectRotate.eulerAngles = new Vector3(0, -Mathf.Atan2(vec.z, vec.x) * 180 / 3.141592f, 0);	
		goShot.transform.localRotation = effectRotate;

		SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
		skillDamageInfo.Set(attacker, gameObject, m_eTeam, attackdamage,gameObject.transform.forward);
		so.cSkillDamageInfo = skillDamageInfo;
	}
	void onlookTarget()
	{
		GameObject targetObject = gamemanager.Instance.GetPetTarget(gameObject);
		// With no target, the pet keeps its current facing.
		if( targetObject != null )
			lookenemy( targetObject );
	}
	
	public override void OnPassive ()
	{
	   // Assumes m_SkillLV has an entry for every index of m_Data.SkillID.
	   for (int i = 0; i < m_Data.SkillID.Length; ++i)
		{
			// Each skill ID is looked up with the level of its own slot; IDs with no row are skipped.
			PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
		   
			if (attacker == null)
				continue;
		   
			E_PET_SKILL_TYPE skilltype = (E_PET_SKILL_TYPE)attacker.SkillType;
		   
			if (skilltype != E_PET_SKILL_TYPE.Passive)
				continue;
		   
		   	// Every passive skill found adds its own effect, named passive and placed 0.2 units
		   	// above the pet's origin, so two passive slots give two effects.
		   	GameObject goEffect = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Masha_skill03_ready_01",true);
			goEffect.name = "passive";
			goEffect.transform.parent = gameObject.transform;
			goEffect.transform.localPosition = new Vector3(0f, 0.2f, 0f);
		}
	   
		// The base handling runs after the effects are attached.
		base.OnPassive ();
	}
	#endregion
}
