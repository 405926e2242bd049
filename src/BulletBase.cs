using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
// BulletBase
///////////////////////////////////////////////////////////////////////////////
/// <summary>
/// The base of the skill bullets (StraightBullet, StopBulletOnce, StopBulletWhile,
/// TurnAroundBullet): the shooter sets the direction, the side it fights for, the damage to deal
/// and the life time; Init runs when the bullet starts and Loop every frame, and the bullet removes
/// itself once m_LifeTime seconds have passed (0 or less: no limit).
/// </summary>
public class BulletBase : MonoBehaviour
{
	public Vector3 m_dir = Vector3.forward;
	public Vector3 m_BasePos;
	public E_TEAM m_eTeam;
	public SkillDamageInfo m_SkillDamageInfo;
	public float m_LifeTime = 0.0f;
	/// <summary>
	/// A free timer for the bullets' own use (StopBulletWhile counts its attack ticks with it).
	/// </summary>
	protected float m_CurTime = 0.0f;

	private float m_AliveTime = 0.0f;
	private bool m_bDestroy = false;

	void Start()
	{
		Init();
	}

	void Update()
	{
		m_AliveTime += Time.deltaTime;
		Loop();
	}

	// -----------------------------------------------------------------------
	protected virtual void Init()
	{
		m_BasePos = transform.position;
		m_AliveTime = 0.0f;
	}
	// -----------------------------------------------------------------------
	protected virtual void Loop()
	{
		if (m_bDestroy)
			return;

		if (m_LifeTime > 0.0f && m_AliveTime >= m_LifeTime)
		{
			m_bDestroy = true;
			GameObject.Destroy(gameObject);
		}
	}
	// -----------------------------------------------------------------------
	/// <summary>
	/// Deals the bullet's skill damage to the actor on target, if it is a living actor.
	/// </summary>
	protected void SkillAttack(GameObject target)
	{
		if (target == null || m_SkillDamageInfo == null)
			return;

		Actor actor = target.GetComponent<Actor>();
		if (actor == null)
			return;

		if (actor.m_hp <= 0 || actor.IsActorState(E_ACTOR_STATE.Death))
			return;

		actor.OnSkillDameage(m_SkillDamageInfo);
	}
	// -----------------------------------------------------------------------
	/// <summary>
	/// A bullet made with a trigger collider (Mage.Blizzard sizes its SphereCollider to the skill's reach and sets no
	/// damage tic) strikes each actor of the other side that enters it.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		Actor actor = col.gameObject.GetComponent<Actor>();
		if (actor != null && m_SkillDamageInfo != null && actor.m_eTeam != m_SkillDamageInfo.m_eTeam)
			SkillAttack(col.gameObject);
	}
}
