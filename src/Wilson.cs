/*
 * A pet whose per-frame loop polls a shared skill-key table and starts its skill pose on a press.
 * While a skill animation plays, the base Pet update is held back. The attack and skill handlers
 * each scale the pet's weapon damage by its buff rate. They then pick opposing, active actors
 * within a range: everyone in a radius, or only the nearest actor. Damage goes through each
 * target's own damage calculation, and the basic attack can also pause the animation and shove
 * enemies back along the navmesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wilson : Pet
{
	public override void PrevInit ()
	{
		base.PrevInit ();
		// Assigned after base.PrevInit, so this speed replaces any speed the base sets there.
		m_speed = 2.5f;
	}

	public	override void Update ()
	{
		// ContainsKey is checked first because the Dictionary indexer throws on a key that was
		// never registered.
		if(gamemanager.Instance.petSkillstatus.ContainsKey(skillKey) &&
		gamemanager.Instance.petSkillstatus[skillKey] == gamemanager.keyStatus.Press){
			// Resetting the key to NonPress consumes the press, so one press starts one cast
			// instead of restarting it every frame.
			gamemanager.Instance.petSkillstatus[skillKey] = gamemanager.keyStatus.NonPress;
			m_action = Actor.Action.Frenge;
			animControler.Play("skill01");
		}		

		CheckSkill ();


		if (m_action == Actor.Action.Frenge) {	
			
			// While any of the three skill clips plays, the early return skips both SetAction and
			// base.Update, so base movement and AI stay paused for the whole cast.
			if(animControler.IsPlaying("skill01") ||
			   animControler.IsPlaying("skill02") ||
			   animControler.IsPlaying("skill03") 
			   ){
				return;
			}
			SetAction (Action.Idle);
		}

		base.Update();
		
	}
	
	

public override void OnDamage (float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
	{	
		base.OnDamage(fDamage, bCritical, fKockDist, fKnockDown, AttackerDir, goAttacker, bShowDamageHud);	
	}



	void onAttack(int type)
	{
		// Buff rate is a percentage added on top, e.g. weapon 100 with rate 20 gives 100 +
		// 100*20*0.01 = 120.
		float fWeaponDamage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
			
		//페킹 데미지 관련
		CharacterPushType pushtype = null;
		bool bPacking = false;
		float knockdist = 0;

		// A null result means this animation has no push data, so there is no stiff pause and no
		// knockback.
		pushtype =  gamemanager.Instance.getpushdata(player, currentanimationname);

		
		
		if (pushtype != null) {					
			animControler.Pause(pushtype.StiffTime);						
			// Random.Range on floats includes both ends, so a BlowChance of 0.3 knocks back about
			// 30% of hits.
			if (Random.Range(0.0f, 1.0f) <= pushtype.BlowChance) {															
				bPacking = true;
				knockdist = pushtype.Distance;
			}
		}
			
		List<Actor> charlist = ZoneMng.Instance.GetAllActor (false);	
			
		foreach (Actor ownchar in charlist) {
			if(ownchar.gameObject.activeInHierarchy == false){
				continue;
			}
			if(GetComponent<Actor> ().m_eTeam != ownchar.m_eTeam)
			{
				Vector3 dist = ownchar.gameObject.transform.position - attackposition.transform.position;
				// Only x and z count, so a height difference never puts a target out of range.
				float distance = Mathf.Sqrt (dist.x * dist .x + dist.z * dist.z);
				float attackrange = attackposition.GetComponent<SphereCollider>().radius;
				
				if(distance <= attackrange)
				{
					if(bPacking && ((ownchar.gameObject.GetComponent<Enemy>() != null) || (ownchar.gameObject.GetComponent<Enemy>() != null)))
					{
						// A path is asked for from the target to a point knockdist behind its
						// facing. Its last corner is where the target ends up, so it never lands
						// off the navmesh.
						NavMesh.CalculatePath(ownchar.transform.position,ownchar.transform.position - ownchar.transform.forward * knockdist,255,ownchar.gameObject.GetComponent<Enemy>()._path);
						
						// When no path is found the corner array is empty and the target stays
						// where it is.
						if(ownchar.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
						{
							ownchar.gameObject.transform.position = ownchar.gameObject.GetComponent<Enemy>()._path.corners[ownchar.gameObject.GetComponent<Enemy>()._path.corners.Length -1 ];
						}
					}

					//데미지를 계산한다.
					bool bCritical = false;
					// A critical result comes back through bCritical and is passed on to OnDamage.
					float fDamage = ownchar.GetDamageCalc(fWeaponDamage, ref bCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);
					
					//데미지를 준다.
					ownchar.OnDamage(fDamage, bCritical, 0, 0, Vector3.zero, gameObject, false);
				}
			}
		}
	}
	
	//무릎빔 
	void onSkill()
	{
		if(m_Data != null)
		{            
			int skillID = gamemanager.Instance.GetPetSkill(gameObject, 0).id;
			int skillLevel = gamemanager.Instance.GetPetSkill(gameObject, 0).level;

			PatnerActiveSkillData skillData = DataLoader.m_PatnerActiveSkillDataList.GetData (skillID, skillLevel);
			
			// The skill's Damage is a percentage of buffed weapon damage, e.g. 120 * 150 * 0.01 =
			// 180.
			float fWeaponDamage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * skillData.Damage * 0.01f;
			
			List<Actor> charlist = ZoneMng.Instance.GetAllActor (false);
			for(int i=0;i<charlist.Count;i++)
			{
				Actor ownchar = charlist[i];
				if(ownchar.gameObject.activeInHierarchy == false){
					continue;
				}
				
				if(GetComponent<Actor> ().m_eTeam != ownchar.m_eTeam)
				{
					// Unlike the other handlers, range here is the full 3D distance from the pet
					// itself, not from attackposition.
					float dist = Vector3.Distance(transform.position,ownchar.transform.position);
					if(dist <= skillData.AtkArea)
					{
						bool bCris = false;
						
						float fDamage = ownchar.GetDamageCalc(fWeaponDamage, ref bCris, (E_DAMAGE_TYPE)skillData.DamageType, gameObject);
						
						SkillDamageInfo skillInfo = new SkillDamageInfo();
						skillInfo.Set(skillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
						ownchar.OnSkillDameage(skillInfo, true, true);
					}
				}
			}			
		}
	}
	
	//헤드어택
	void onSkill02()
	{
		if(m_Data != null)
		{
			int skillID = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
			int skillLevel = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
			PatnerActiveSkillData skillData = DataLoader.m_PatnerActiveSkillDataList.GetData (skillID, skillLevel);
			
			if (skillData == null) return;
			
			float fWeaponDamage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
			
			// Only the single nearest actor is considered. If it is a teammate, nothing is hit.
			Actor ownchar = ZoneMng.Instance.GetMinDistanceActor(this);
			
			if(GetComponent<Actor> ().m_eTeam != ownchar.m_eTeam)
			{
				Vector3 dist = ownchar.gameObject.transform.position - attackposition.transform.position;
				float distance = Mathf.Sqrt (dist.x * dist .x + dist.z * dist.z);				
				// Range is the horizontal distance from attackposition, checked against skillrange
				// rather than AtkArea.
				if(distance <= skillData.skillrange)
				{
					bool bCris = false;
					
					float fDamage = ownchar.GetDamageCalc(fWeaponDamage, ref bCris, (E_DAMAGE_TYPE)skillData.DamageType, gameObject);
					
					SkillDamageInfo skillInfo = new SkillDamageInfo();
					skillInfo.Set(skillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
					ownchar.OnSkillDameage(skillInfo, true, true);
				}
			}			
		}
	}
	
	//암쓰러스트
	void onSkill03()
	{
		if(m_Data != null)
		{
			int skillID = gamemanager.Instance.GetPetSkill(gameObject, 2).id;
			int skillLevel = gamemanager.Instance.GetPetSkill(gameObject, 2).level;
			PatnerActiveSkillData skillData = DataLoader.m_PatnerActiveSkillDataList.GetData (skillID, skillLevel);
			
			if (skillData == null) return;
			
			// Base damage is the buffed weapon damage alone. The skill data supplies only range
			// and damage type here.
			float fWeaponDamage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
			
			List<Actor> charlist = ZoneMng.Instance.GetAllActor (false);					
			
			foreach(Actor ownchar in charlist)
			{
				if(ownchar.gameObject.activeInHierarchy == false){
					continue;
				}
				if(GetComponent<Actor> ().m_eTeam != ownchar.m_eTeam)
				{
					// Measured from the pet's own position on x and z, so every enemy around the
					// pet within skillrange is hit.
					Vector3 dist = ownchar.gameObject.transform.position - gameObject.transform.position;
					float distance = Mathf.Sqrt (dist.x * dist .x + dist.z * dist.z);
					if(distance <= skillData.skillrange)
					{
						bool bCris = false;
						
						float fDamage = ownchar.GetDamageCalc(fWeaponDamage, ref bCris, (E_DAMAGE_TYPE)skillData.DamageType, gameObject);
						
						SkillDamageInfo skillInfo = new SkillDamageInfo();
						skillInfo.Set(skillData, gameObject, m_eTeam, fDamage, gameObject.transform.forward);
						ownchar.OnSkillDameage(skillInfo, true, true);
					}
				}
			}			
		}
	}
}
