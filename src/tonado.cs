/*
 * Waits m_waittimelimit seconds, then calls CoolTimeStart with skillname and launches m_shotobject
 * with the stored direction, speed and damage info.
 */
using UnityEngine;

public class tonado : MonoBehaviour {

	public float m_waittimelimit;
	public float m_waittime = 0f;
	public GameObject m_shotobject;
	public Vector3 dir;
	public float m_speed;
	public Mage parent;
	public SkillDamageInfo cSkillDamageInfo = null;//데미지계산
    public string skillname;
	// Use this for initialization
	void Start () {

	}
	public void shot()
    {
        gamemanager.Instance.CoolTimeStart(skillname);
        // The shot spawns at this object's position, using its local rotation.
        GameObject shootList = Instantiate(m_shotobject, transform.position, transform.localRotation) as GameObject;

        shootList.GetComponent<ShotObject>().m_dir = dir;
        shootList.GetComponent<ShotObject>().m_speed = m_speed;
        shootList.GetComponent<ShotObject>().cSkillDamageInfo = cSkillDamageInfo;
        shootList.GetComponent<ShotObject>().crashtype = "Enemy";
        shootList.layer = LayerMask.NameToLayer("GoInDungeon");
        // Removing this component first stops Update from firing again; the object itself lingers
        // 0.5 seconds, and the Mage's m_tonado reference is cleared.
        Destroy(this);
        Destroy(this.gameObject,0.5f);
        parent.m_tonado = null;
    }
	// Update is called once per frame
	void Update () {
		m_waittime += Time.deltaTime;

		if (m_waittime > m_waittimelimit)
		{
            shot();
            return;
		}
	}
}
