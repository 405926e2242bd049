/*
 * Pet with three attacks: a fireball that becomes a fan of shots while a MultiShot buff is active,
 * a strike on up to three enemies in range, and a volley of four meteors around MeteorPos. Init
 * caches the meteor effect that onSkill02 clones, so Init must run before that skill fires. Skill
 * damage is the buffed weapon damage scaled by the skill's Damage percentage.
 */
using UnityEngine;
using System.Collections.Generic;

public class P_Rufron  : EnemyPet 
{
	/// <summary>
	/// Meteor effect fetched once in Init and reused as the template for every clone.
	/// </summary>
	GameObject Meteor;

	/// <summary>
	/// Centre of the meteor volley; the first meteor is placed exactly here.
	/// </summary>
	public GameObject MeteorPos;

	

	public override void Init()
	{
		base.Init();
		
		Meteor = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Rufron_skill04_ready_02" , false);
	}

	
	void onAttack( string fireparam )	// 투사체
	{
		// The buff is read through the Pet component on this object, so the check follows whatever
		// buffs that component holds.
		bool beff = gameObject.GetComponent<Pet>().IsBuff(E_BUFF_TYPE.MultiShot);
		
		string[] sparam = fireparam.Split( new char[]{','},System.StringSplitOptions.RemoveEmptyEntries );	
		
		
		if ( beff )
		{
			BUFF_STATUS buf = gameObject.GetComponent<Pet>().GetBuff(E_BUFF_TYPE.MultiShot);
			
			int skillID = buf.nSkillID;   
			int skilllv = gameObject.GetComponent<Pet>().getSkillLV(skillID);
			
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillID, skilllv );
			if( skilldata == null )
			{
				return;
			}
			
			// Shots fan out from −AtkAngle in steps of AtkAngle, since AtkAngle*2/2 equals
			// AtkAngle. Example: AtkAngle 15 with three shots gives −15°, 0° and +15° around the
			// outward direction.
			float racAng = -skilldata.AtkAngle;      
			float angDis = skilldata.AtkAngle*2/ 2;

			// The shot count comes from the first three buff slots whose type is
			// SkillEffectIncreaseEXA. The last match wins, and with no match EA stays 0 and
			// nothing is fired.
			int EA = 0;
		
			for (int i = 0; i < 3; i++) {
				if(skilldata.Buff[i] == (int)E_BUFF_TYPE.SkillEffectIncreaseEXA){
					EA = (int)skilldata.BuffValue[i];
				}
			}
			
			Transform pnt = BiUtil.FindChild(transform, sparam[0] );
			if( pnt != null )
			{
				
				// Each shot is rotated about the world up axis before Y is zeroed. Its damage is
				// the buffed weapon damage times the skill's Damage percent; for example 120 × 50
				// × 0.01 = 60.
				for (int i = 0; i < EA; i++) {
					GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect( "FireBall", false);
					GameObject objClone  = Instantiate( go, pnt.transform.position, pnt.transform.rotation ) as GameObject;	
					objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
					
					Vector3 fdir = -(transform.position - pnt.transform.position).normalized;
					
					ShotObject shotobj = objClone.GetComponent<ShotObject>();  
					
					Quaternion rotation = Quaternion.AngleAxis(racAng, Vector3.up);					
					Vector3 newdir = rotation * fdir;			
					
					shotobj.enabled= true;
					shotobj.m_dir = new Vector3(newdir.x, 0f, newdir.z );
					shotobj.m_speed = float.Parse(sparam[2]);  
					shotobj.crashtype = "Player";
					shotobj.goShotter = gameObject;
					shotobj.m_dameage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f)) * skilldata.Damage*0.01f;
					racAng += angDis;
				}
			}
		}
		else
		{
			// Without the buff, one fireball goes straight out from the fire point at the full
			// buffed weapon damage.
			Transform pnt = BiUtil.FindChild(transform, sparam[0] );
			if( pnt != null )
			{
				GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect( "FireBall", false);
				GameObject objClone  = Instantiate( go, pnt.transform.position, pnt.transform.rotation ) as GameObject;	
				objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
				
				Vector3 dir = -(transform.position - pnt.transform.position).normalized;
				
				ShotObject shotobj = objClone.GetComponent<ShotObject>();  
				
				
				shotobj.enabled= true;
				shotobj.m_dir = new Vector3(dir.x, 0f, dir.z );
				shotobj.m_speed = float.Parse(sparam[2]);  
				shotobj.crashtype = "Player";
				shotobj.goShotter = gameObject;
				shotobj.m_dameage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f));
				
			}
			
		}
	}	
	void OnPSkill( int SkillIndex = 0 )
	{
		
		if( m_Data != null)
		{						
			Vector3 myPos = transform.position;
	
			
			// Skill data comes from m_Data's first skill at m_SkillLV[0], not from the gamemanager
			// pet-skill slot used by onSkill02.
			PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[0], m_SkillLV[0]);
			float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) ) * (skilldata.Damage*0.01f);
		
			int SKILLnumber	= 3;
			// Candidates are active actors of another team strictly closer than skillrange in full
			// 3D distance. The list then goes through Shuffle, and the first entries, up to three,
			// are hit. Example: five in range gives three hits; two in range gives two.
			List<Actor> AllActors  =  BiSingleton<ZoneMng>.Instance.GetAllActor();
			List<Actor> actors = new List<Actor>();
			for ( int i = 0; i < AllActors.Count; ++i )
			{
				Actor actor = AllActors[i];
				if ( actor.gameObject.activeInHierarchy == false )
					continue;
						
				if ( GetComponent<Actor>().m_eTeam != actor.m_eTeam && Vector3.Distance(transform.position, actor.transform.position) < skilldata.skillrange )
				{		
					actors.Add( actor );
				}
			}
			
			actors.Shuffle<Actor>();
			int count  = Mathf.Min( SKILLnumber, actors.Count );
			for ( int i = 0; i < count; ++i )
			{
				// Each target gets its own effect at its position, and its crit-adjusted damage is
				// delivered through OnSkillDameage.
				GameObject skillEffect = BiSingleton<EffectMgr>.Instance.GetEffect( "Arkma_Skill01_Pet" , true);
				skillEffect.transform.position = actors[i].transform.position;
						
				bool bCritical = false;
				float realdamage = actors[i].GetDamageCalc( damage, ref bCritical,( E_DAMAGE_TYPE )(skilldata.DamageType), gameObject );
				
				SkillDamageInfo DamageInfo = new SkillDamageInfo();
				DamageInfo.Set( skilldata,gameObject ,m_eTeam, realdamage, transform.forward );
				actors[i].OnSkillDameage( DamageInfo ,true ,true );
			}
		}
		else
		{
			Debug.LogWarning( "** m_Data is null" );
		}
	}
		
	void onSkill02(){
		int skillid = gamemanager.Instance.GetPetSkill(gameObject,1).id;
		int skilllv = gamemanager.Instance.GetPetSkill(gameObject,1).level;
		
		PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData( skillid, skilllv );
		if( skilldata == null )
		{
			return;
		}
		// Damage is computed from the slot-1 skill data, but the meteors receive m_SkillInfo as
		// their skill info.
		float damage = ( m_fWeaponDamage + (m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) ) * skilldata.Damage * 0.01f;
		
		GameObject objClone;
		int meteorCount = 4;
		GameObject prefab =  Meteor;
		// The first meteor sits at MeteorPos. The next three each get a random offset of up to 4
		// units on X and Z, so together they cover an 8×8 square centred there. Each clone's
		// SplashEffect gets its own new SkillDamageInfo.
		objClone  = Instantiate( prefab, MeteorPos.transform.position, MeteorPos.transform.rotation ) as GameObject;
		objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo.Set( m_SkillInfo, gameObject ,m_eTeam,damage, gameObject.transform.forward );

		objClone  = Instantiate( prefab, MeteorPos.transform.position + new Vector3(Random.Range(-4.0f, 4.0f) , 0,  Random.Range(-4.0f, 4.0f)), MeteorPos.transform.rotation ) as GameObject;
		objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo.Set( m_SkillInfo, gameObject ,m_eTeam,damage, gameObject.transform.forward );
		
		objClone  = Instantiate( prefab, MeteorPos.transform.position + new Vector3(Random.Range(-4.0f, 4.0f) , 0,  Random.Range(-4.0f, 4.0f)), MeteorPos.transform.rotation ) as GameObject;
		objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo.Set( m_SkillInfo, gameObject ,m_eTeam,damage, gameObject.transform.forward );
		
		objClone  = Instantiate( prefab, MeteorPos.transform.position + new Vector3(Random.Range(-4.0f, 4.0f) , 0,  Random.Range(-4.0f, 4.0f)), MeteorPos.transform.rotation ) as GameObject;
		objClone.layer = LayerMask.NameToLayer( "GoInDungeon" );
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo = new SkillDamageInfo();
		objClone.GetComponent<SplashEffect>().cSkillDamageInfo.Set( m_SkillInfo, gameObject ,m_eTeam,damage, gameObject.transform.forward );
	}
}
