/*
 * Drives a pet that fires a projectile effect on its basic attack, drops a totem effect and
 * scatters several whirlwind hit zones around itself. The on... handlers are grouped as animation
 * events. Update starts the skill02 or skill03 clip on the Q or W key and keeps the pet in Frenge,
 * skipping the base update, until no skill clip plays; then it returns the pet to Idle. onSkill
 * routes a slot index to one of three skills. Each skill reads its table row from the id and level
 * the game manager holds for that slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Krashen_1 : Pet
{
	//attack point
	public Transform m_AttackPos;
	/// <summary>
	/// Spawn point of the Skill01 totem effect.
	/// </summary>
	public Transform m_SkillPos;
    public Krashen_1()
    {

    }
	public override void PrevInit ()
	{
		base.PrevInit ();
		// Set after base.PrevInit so this value replaces whatever the base assigned.
		m_speed = 2.5f;
	}
	public override void Update()
	{
		// Q and W start the skill02 and skill03 clips directly and enter Frenge, which the check
		// below uses to hold the pet until the clip ends.
		if (Input.GetKeyDown(KeyCode.Q))
		{//keyboard frenge -> issued
			m_action = Actor.Action.Frenge;
			animControler.Play("skill02");
		}
		
		if (Input.GetKeyDown(KeyCode.W))
		{//keyboard frenge -> issued
			m_action= Actor.Action.Frenge;
			animControler.Play("skill03");
		}
		
		// CheckSkill runs every frame before the Frenge hold, even while a skill clip is playing.
		CheckSkill();
		
		//Frenge command after waiting and return to general operation possible
		if( m_action == Action.Frenge ) 
		{
			// While any of the three skill clips plays, the method returns before base.Update, so
			// normal behaviour is suspended; once none plays the pet is set to Idle and the base
			// update runs in the same frame.
			if( animControler.IsPlaying("skill01") 
				|| animControler.IsPlaying("skill02") 
					|| animControler.IsPlaying("skill03") )
			{
				return;
			}
			
			SetAction( Action.Idle );
		}
		
		base.Update();
	}
	
	#region //pet for the animation event of the full day
	void onAttack(int type)
	{//I usually attack by this event is issued
		// The buff rate is a percentage: 100 weapon damage with a rate of 20 gives 100 + 100 * 20
		// * 0.01 = 120. SetData below receives the same sum.
		float attackdamage =  m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
		GameObject thunder = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Krashen_skill01_Hand_ready_01",true);
		thunder.transform.position = m_AttackPos.position;
		thunder.layer = LayerMask.NameToLayer("GoInDungeon");
		
		// Aims at a point 10 units ahead of the pet's root rather than along forward from the
		// spawn point, so a spawn point offset to the side still sends the bolt toward the pet's
		// line of sight.
		float dist = 10.0f;
		Vector3 vec3 = transform.position + transform.forward * dist;
		Vector3 dir = vec3 - m_AttackPos.position ;
		Vector3 dir_n = dir.normalized;
		
		ThrowAttack_1 tht = thunder.GetComponent<ThrowAttack_1>();

		// Arguments are owner, damage, start position, the heading with its height dropped, and a
		// speed of 12.
		tht.SetData(gameObject,(m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f),
			thunder.transform.position,new Vector3(dir_n.x, 0, dir_n.z), 12);// damage, position, dir,speed
		
		Quaternion effectRotate = new Quaternion(0,0,0,0);
		// Converts the XZ heading to a yaw with 0 along +Z: (0,0,1) gives atan2 = 90 and yaw 0,
		// and (1,0,0) gives yaw 90. This turns the effect's local +Z onto its heading.
		effectRotate.eulerAngles = new Vector3(0, 90 - Mathf.Atan2(dir_n.z, dir_n.x) * 180 / 3.141592f, 0);	
		thunder.transform.localRotation = effectRotate;
	}
	
	void onSkill(int index)
	{
		// Slots 0, 1 and 2 go to Skill01, Skill02 and Skill03; any other index, or a null m_Data,
		// does nothing.
		if( m_Data != null )
		{
			if(index == 0)
			{
				Skill01(index);
			}
			else if(index == 1)
			{
				Skill02(index);
			}
			else if(index == 2)
			{
				Skill03(index);
			}
		}
		else
		{
		}
	}
	
	void Skill01(int skillindex)
	{
		if( m_Data != null )
		{
			// The slot's id and level together select one row of the active-skill table.
			int Skillid = (gamemanager.Instance.GetPetSkill( gameObject , skillindex )).id;
			int Skilllevl = (gamemanager.Instance.GetPetSkill( gameObject , skillindex )).level;
			
			PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
			
			int rand;
			GameObject thunder;
			// Integer Random.Range excludes its upper bound, so rand is 0, 1 or 2. It picks one of
			// three effect variants and is stored as the totem's type.
			rand = Random.Range(0,3);
			if(rand == 0)
			{
				thunder = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Krashen_skill01_ready_01");
			}
			else if(rand == 1)
			{
				thunder = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Krashen_skill01_ready_02");
			}
			else
			{
				thunder = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Krashen_skill01_ready_03");
			}
						
			// The looked-up effect is cloned, and the clone is placed at m_SkillPos on the
			// GoInDungeon layer.
			GameObject Shot = (GameObject)GameObject.Instantiate(thunder);
			Shot.transform.position = m_SkillPos.position;
			Shot.layer = LayerMask.NameToLayer("GoInDungeon");
			
			Vector3 vec = transform.forward;
			
			KrashenTotem_1 tht = Shot.GetComponent<KrashenTotem_1>();
			
			// The totem gets its owner, its lifetime (ObTime) and its area (AtkArea) from the
			// table row.
			tht.goShotter = gameObject;
			tht.m_limit = attacker.ObTime;
			tht.m_area = attacker.AtkArea;
			tht.m_type = rand;
			
			Quaternion effectRotate = new Quaternion(0, 0, 0, 0);
			effectRotate.eulerAngles = new Vector3(0, 90 - Mathf.Atan2(vec.z, vec.x) * 180 / 3.141592f, 0);
			Shot.transform.localRotation = effectRotate;
			
			tht.cPatnerActiveSkillData = attacker;
			
			
			// Type 0 checks at the row's AtkTic interval; types 1 and 2 use a fixed 1 second.
			if(tht.m_type == 0)
			{
				tht.m_checktime = attacker.AtkTic;
			}
			else
			{
				tht.m_checktime = 1f;
			}
		}
		
		else
		{
			Debug.LogWarning("** m_Data is null");
		}
	}
	
	void Skill03(int skillindex)
	{
		int Skillid = (gamemanager.Instance.GetPetSkill( gameObject , skillindex )).id;
		int Skilllevl = (gamemanager.Instance.GetPetSkill( gameObject , skillindex )).level;
		
		PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
		// The whirlwinds are spawned over several frames by the Hurricane coroutine.
		StartCoroutine(Hurricane(cPatnerActiveSkillData));
	}
	
	void Skill02(int skillindex)
	{
		int Skillid = (gamemanager.Instance.GetPetSkill( gameObject , skillindex )).id;
		int Skilllevl = (gamemanager.Instance.GetPetSkill( gameObject , skillindex )).level;		
		PatnerActiveSkillData attacker = DataLoader.m_PatnerActiveSkillDataList.GetData(Skillid,Skilllevl);
		
		float attackdamage =  GeAttackDamage(attacker);

		// Every active actor of another team that lies within AtkArea of a point 3 units in front
		// of the pet gets CheckBuff. The damage info passes 0 where the other skills pass their
		// damage.
		List<Actor> EnemyList = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		for( int i = 0; i < EnemyList.Count;  ++i )
		{
			Actor aEnemy = EnemyList[i];
			
			if(!aEnemy.gameObject.activeInHierarchy)
			{
				continue;
			}
			
			if(m_eTeam != aEnemy.m_eTeam
				&& Vector3.Distance(transform.position + transform.forward * 3, aEnemy.transform.position) < attacker.AtkArea)
			{							
				SkillDamageInfo skillDamageInfo = new SkillDamageInfo();
				skillDamageInfo.Set(attacker, gameObject, m_eTeam, 0f,gameObject.transform.forward);

				aEnemy.CheckBuff(skillDamageInfo);
			}
		}
	}
	
	void onlookTarget()
	{
		// Turns toward the target the game manager holds for this pet; without one, only a warning
		// is logged.
		GameObject targetObject = gamemanager.Instance.GetPetTarget(gameObject);
		if( targetObject != null )
		{
			lookenemy( targetObject );
		}
		else
		{
			Debug.LogWarning("** PetAIComponent is null");
		}
	}
	
	#endregion
	
	IEnumerator Hurricane(PatnerActiveSkillData cPatnerActiveSkillData)
	{
		// Integer bounds give 3 to 6 whirlwinds.
		int nMaxCreate = Random.Range(3,7);
		int nCount = 0;
		
		Vector3 vPos = Vector3.zero;
		
		Queue<int> queDir = new Queue<int>();
		
		
		// Builds a random order of the direction indices 0 to 9: nine picks from a shrinking list,
		// then the one left over, so no index repeats.
		List<int> numberlist = new List<int>();
		
		for(int i = 0;i < 10;++i)
		{
			numberlist.Add(i);
		}
		
		for(int i = 10;i >= 2;--i)
		{
			int index = Random.Range(0,i);			
			queDir.Enqueue(numberlist[index]);
			
			numberlist.RemoveAt(index);
		}
		queDir.Enqueue(numberlist[0]);
		
		while(nMaxCreate != nCount)
		{		
			// Each pass creates one whirlwind, adds a trigger sphere of radius 2 and a kinematic
			// rigidbody without gravity, and attaches a StopBulletWhile that carries the hit data.
			GameObject goCreate = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Krashen_skill04_Hit_01",true);
			goCreate.transform.localPosition = Vector3.zero;
			goCreate.gameObject.name = "Boris_Skill02";
			
			goCreate.AddComponent<SphereCollider>();
			goCreate.AddComponent<StopBulletWhile>();
			goCreate.AddComponent<Rigidbody>();
			
			StopBulletWhile cBullet = goCreate.GetComponent<StopBulletWhile>();
			goCreate.GetComponent<Rigidbody>().useGravity = false;
			goCreate.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			goCreate.GetComponent<Rigidbody>().isKinematic = true;			
			goCreate.GetComponent<SphereCollider>().isTrigger = true;			
			goCreate.GetComponent<SphereCollider>().radius = 2;
			
			
			// Buffed weapon damage scaled by the skill's Damage percent: 120 with Damage 150 gives
			// 180.
			float fAttackDamage = ((m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate *0.01f) * cPatnerActiveSkillData.Damage * 0.01f);
			
			SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
			cSkillDamageInfo.Set(cPatnerActiveSkillData,gameObject,m_eTeam,fAttackDamage,gameObject.transform.forward);
			
			cBullet.m_SkillDamageInfo = cSkillDamageInfo;
			int seldir = queDir.Dequeue();
			// Each index steps 45 degrees around the vertical axis from the pet's forward; indices
			// 8 and 9 give 360 and 405, the same headings as 0 and 45.
			Quaternion quat = Quaternion.AngleAxis(seldir * 45, Vector3.up);
			
			Vector3 dir = quat * transform.forward;
			
			cBullet.m_dir = Vector3.zero;
			cBullet.m_AttackTick = cPatnerActiveSkillData.AtkTic;
			cBullet.m_LifeTime = 3f;
			cBullet.m_eTeam = m_eTeam;
			
			
			// The distance is drawn twice: with skillrange 5 the inner draw might be 3.2, and the
			// outer draw then falls between 1 and 3.2, which favours spots near the pet.
			goCreate.transform.position = transform.position + dir * Random.Range(1, Random.Range(1.0f,cPatnerActiveSkillData.skillrange));
			
			nCount++;
			
			// Yields one frame per whirlwind, so 6 whirlwinds appear over 6 frames.
			yield return null;
		}
		
		yield return null;
	}
}
