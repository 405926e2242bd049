/*
 * A boss projectile that flies in a straight line, takes its damage from the shooter's "skill04"
 * record when it spawns, and damages actors of other teams that it touches. m_GoShooter must be
 * set before Start runs, because Start reads the shooter's Enemy and Actor components to fix
 * m_fDamage once, and every later hit reuses that value.
 */
using UnityEngine;


public class Magron_Skill04 : MonoBehaviour
{
	
		public Vector3 m_dir;
	public float m_Speed;
	public float m_LifeTime;
	
	float m_CurLifeTime;
	public E_TEAM m_eTeam;
	public Vector3 m_TargetPos;
	
	Rigidbody rigidbody;
	float t = 0.0f;
	
	
	Vector3 m_OriginPos;
	
	Enemy m_Enemy = null;
	bossskill m_MobSkillData = null;
	
	public GameObject m_GoShooter = null;
	float m_fDamage;
	
	
	//-------------------------------------------------------------------------------------------------------------------------
	// private function
	//-------------------------------------------------------------------------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
		rigidbody = gameObject.GetComponent<Rigidbody>();
		m_OriginPos = transform.position;
		
		//-------------------------------------------------------------------------
		// 공격자 정보 설정.
		m_Enemy = m_GoShooter.GetComponent<Enemy>();
		m_MobSkillData = m_Enemy.m_skills.getskillfromanimation( "skill04" );
		if( m_MobSkillData != null && m_MobSkillData.mobskilldata != null)
		{
			// Damage is weapon damage times the skill rate plus the shooter's buff rate, read as a
			// percentage: weapon 200, rate 150 and buff 10 give 200 × 160 × 0.01 = 320. When the
			// record is missing, m_fDamage stays 0.
			m_fDamage = m_GoShooter.GetComponent<Actor>().m_fWeaponDamage*(m_MobSkillData.mobskilldata.damagerate+m_GoShooter.GetComponent<Actor>().m_fAddBuffWeaponDamageRate)*0.01f;
		}
		else
		{
			Debug.LogWarning("** m_MobSkillData or m_MobSkillData.mobskilldata is null");
		}
		
		// The projectile is removed 5 seconds after spawning, whether or not it has hit anything.
		Destroy( gameObject, 5f );
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Moves 10 units per second when m_dir has length 1; a longer m_dir moves it faster in
		// proportion.
		transform.position = transform.position + m_dir*Time.deltaTime*10f;
	}
	
	public void OnTriggerEnter( Collider other )
	{
		// Hits stop once the shooter is gone, since a destroyed GameObject tests false here.
		if( other != null && m_GoShooter)
		{
			/// 날라가는 공격이 사수가 아니어야 한다.
			if( other.transform == m_GoShooter.transform )
			{
				return;			
			}
			
			if( other.gameObject.GetComponent<Actor>() == null )
				return;
			
			// The team compared is the one on the shooter's Enemy component. The projectile is not
			// destroyed on a hit, so it can damage several actors during its life.
			if( other.gameObject.GetComponent<Actor>().m_eTeam != m_Enemy.m_eTeam )
			{
				bool isCri = false;
				float fDamage = other.gameObject.GetComponent<Actor>().GetDamageCalc( m_fDamage, ref isCri, E_DAMAGE_TYPE.Physical, m_GoShooter, null, null, null );
				SkillDamageInfo sskill = new SkillDamageInfo();
				// The hit direction is the shooter's facing turned 45 degrees about the vertical
				// axis, not the projectile's path.
				Vector3 atkdir = Quaternion.Euler(0,45f,0)*m_GoShooter.transform.forward;
				sskill.Set( m_MobSkillData, m_GoShooter, m_GoShooter.GetComponent<Actor>().m_eTeam, fDamage, atkdir );
				other.gameObject.GetComponent<Actor>().OnSkillDameage( sskill, true, true );
			}
		}
	}
}
