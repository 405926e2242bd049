/*
 * Baku is an Enemy boss. Init prepares summons from monster data when that data is present.
 * OnSkill_01 turns Baku toward one nearby active actor of another team and pulls it in. OnSkill_03
 * takes one free summon object and starts it through the DelaySummonMobStart coroutine. OnSkill_04
 * applies skill04 as a buff on Baku.
 */
using UnityEngine;
using System.Collections.Generic;

public class Baku : Enemy
{
    /// <summary>
    /// This is a fixed pull radius for OnSkill_01, measured as full 3D distance.
    /// </summary>
    private float m_PullRange = 10.0f;

    public override void Init()
    {
        base.Init();
        if (m_Data != null)
        {
            int nSummonMobCnt = m_Data.SummonMobCnt;
            int nSummonMobID = m_Data.SummonMobID;
            CreateSummonMonster(gameObject, nSummonMobCnt, nSummonMobID);
        }
        else
        {
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
   
    void OnSkill_01( int nSkillID )
    {
        List< Actor > LstAcotr = ZoneMng.Instance.GetAllActor(false);
        for( int i = 0; i < LstAcotr.Count; i++ ) 
        {
            if( m_eTeam == LstAcotr[i].m_eTeam ) continue;
			if( LstAcotr[i].gameObject.activeInHierarchy == false ) continue;
			
            float distance = Vector3.Distance( LstAcotr[i].gameObject.transform.position , this.transform.position );
            if( distance < m_PullRange )
            {
                Quaternion rot = new Quaternion( 0 , 0 , 0 , 0 );
                float xh = LstAcotr[i].gameObject.transform.position.x - this.transform.position.x;
                float yh = LstAcotr[i].gameObject.transform.position.z - this.transform.position.z;

                // Atan2 of the z and x offsets gives the angle from the world x axis. Negating it
                // and adding 90 turns it into a Unity yaw that faces the target. For example, a
                // target straight along +x gives an angle of 0 and a yaw of 90.
                rot.eulerAngles = new Vector3( 0 , -Mathf.Atan2( yh , xh ) * 180 / Mathf.PI + 90 , 0 );
                this.transform.rotation = rot;
                
                // The cast to Player throws if the actor is of another type. PullPosition is set
                // before the AttackedPull message, so the receiver can read Baku's position.
                Player Target = ( Player )LstAcotr[i];
                Target.PullPosition = this.gameObject.transform.position;
                Target.SendMessage("AttackedPull");
                
                // Only the first qualifying actor in list order is pulled, not the nearest one.
                break;
            }
        }
    }
    void OnSkill_03( int nSkillID )
    {
        GameObject ob = GetCanUseSummonObject();
        if (ob == null)
        {
            return;
        }
        Enemy enemy = ob.GetComponent<Enemy>();
        InitSummonEnmey(enemy);
        StartCoroutine(DelaySummonMobStart(enemy));
    }

    void OnSkill_04( int nSkillID )
    {
        bossskill skill = m_skills.getskillfromanimation("skill04");
        CheckMyBuff(skill);
        
    }
}
