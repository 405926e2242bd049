/*
 * Chains lightning from a start point to nearby enemies, drawing one line and dealing one hit per
 * link. makelist collects active actors not on the shooter's team and walks from the start point
 * to the nearest unvisited one within 5 units, repeating up to maxnum times. Once visible is true,
 * Loop advances one link per frame. Each link spawns a short-lived LineRenderer object with a
 * lightingline between the current and next entry, damages the next actor and adds a hit effect.
 * The object removes itself after the last link, or after 4 seconds at most.
 */
using UnityEngine;
using System.Collections.Generic;

public class lighting : MonoBehaviour {

	public Material mat;//라인에 입히는 메터리얼
	public List<GameObject> targetlist;//끊김 타겟들
	public SkillDamageInfo cSkillDamageInfo = null;//데미지계산
	protected int processcount;//라인 출력 갯수
	public int maxnum;
	public bool visible;//라인이 출력되었는지
	protected float playtime;//플레이 타임

    public E_DAMAGE_TYPE damagetype;
    public float damage;

	/// <summary>
	/// Reference check against every entry; the start point is in the list too, so it is never
	/// picked as a target.
	/// </summary>
	bool isList(GameObject obj)
	{
		foreach(GameObject target in targetlist)
		{
			if(target == obj)
				return true;
		}
		return false;
	}
	//시작점에서 붙어있는 모든 타겟을 찾아냄 처음은 인식 불가능 처리 되어야함
    protected GameObject findnearobject(GameObject sobj, GameObject[] targets)
    {
        if (targets == null)
            return null;

        float fmindist = 0f;
        GameObject minobj = null;
        bool first = true;

        foreach (GameObject target in targets)
        {
            //자기 자신 체크
            if (target == sobj)
                continue;
            //이미 지나갔는지 체크
            if (isList(target) == true)
                continue;

            Vector3 offset = sobj.transform.position - target.transform.position;
            float fdist = Mathf.Sqrt(offset.x * offset.x + offset.y * offset.y + offset.z * offset.z);

            // Links longer than 5 units, measured as full 3D distance, are not made.
            if (fdist > 5)
                continue;
            //가장 가까운 적 인지 체크
            if (first == true)
            {
                fmindist = fdist;
                minobj = target;
                first = false;
            }
            else
            {
                if (fmindist > fdist)
                {
                    fmindist = fdist;
                    minobj = target;
                }
            }
        }

        return minobj;
    }
	/// <summary>
	/// cSkillDamageInfo with a shooter must be set before the call, because the shooter's team
	/// filters the candidates.
	/// </summary>
	public virtual void makelist(GameObject startpoint)
	{
        List<Actor> alllist = ZoneMng.Instance.GetAllActor();
        List<GameObject> objlist = new List<GameObject>();
        for (int i = 0; i < alllist.Count; i++)
        {
            if (alllist[i].m_eTeam == cSkillDamageInfo.goShotter.GetComponent<Actor>().m_eTeam)
                continue;
            if (!alllist[i].gameObject.activeInHierarchy)
                continue;

            objlist.Add(alllist[i].gameObject);
        }

        targetlist = new List<GameObject>();
        //시작임을 표시
        targetlist.Add(startpoint);

        GameObject beforeobj = startpoint;
        int count = 0;
        // E.g. with maxnum 3 and enough close enemies, targetlist ends with the start point and
        // three targets; the loop also stops as soon as no candidate is in range.
        while (true)
        {
            GameObject targetobj = findnearobject(beforeobj, objlist.ToArray());
            if (targetobj == null)
                break;

            targetlist.Add(targetobj);

            beforeobj = targetobj;

            count++;
            if (maxnum <= count)
                break;
        }

        processcount = 0;

        alllist = null;
	}
	// Use this for initialization
	void Start () {
        Init();
        Destroy(this.gameObject,4.0f);
	}
	
	// Update is called once per frame
	void Update () {
        Loop();
	}
	public virtual void Init()
	{
		// Loop does nothing until other code sets visible to true.
		visible = false;
		playtime = 0;
	}
	public virtual void Loop()
	{
		if(visible == false)
			return;
		// playtime is set back to 0 at the end of each call, so every visible frame processes one
		// link.
		if(playtime == 0)
		{
			// With maxnum 3, links are made for processcount 0, 1 and 2, and the object is
			// destroyed when it reaches 3.
			if(maxnum <= processcount)
			{
				Destroy(this.gameObject);
				return;
			}

			//다음 오브젝트가 리스트에 있으면 생성
			if (targetlist.Count > processcount+1)
			{
				
				GameObject obj=new GameObject ();
				obj.AddComponent< LineRenderer > ();
				obj.GetComponent<LineRenderer >().material = mat;
				obj.AddComponent< lightingline > ();

                Actor actor;
                if (targetlist[processcount] != null)
                {
                    actor = targetlist[processcount].GetComponent<Actor>();

                    if (actor == null)
                    {
                        obj.GetComponent<lightingline>().start = targetlist[processcount].transform;
                    }
                    else
                    {
                        obj.GetComponent<lightingline>().start = actor.DameageBody.transform;
                    }
                }
				
				if(targetlist[processcount+1] != null)
				{
					actor = targetlist[processcount+1].GetComponent<Actor>();
                    // Damage is overwritten with this target's result and is not restored, so each
                    // later link starts from the previous link's damage.
                    cSkillDamageInfo.Damage = actor.GetDamageCalc((int)cSkillDamageInfo.Damage,
                                                                    ref cSkillDamageInfo.bCritical,
                                                                    cSkillDamageInfo.DamageType,
                                                                    cSkillDamageInfo.goShotter,
                                                                    cSkillDamageInfo.eEffectType,
                                                                    cSkillDamageInfo.nEffectLifeTime,
                                                                    cSkillDamageInfo.nEffectValue);
                    actor.OnSkillDameage(cSkillDamageInfo, false);
                    GameObject MFCBSetting_Lightning_Hit_01 = EffectMgr.Instance.GetEffect("Lightning_Hit01", actor.DameageBody.transform.position, actor.DameageBody.transform.localRotation, true);
                    MFCBSetting_Lightning_Hit_01.transform.parent = actor.DameageBody.transform;
                    MFCBSetting_Lightning_Hit_01.layer = LayerMask.NameToLayer("GoInDungeon");

					if(actor == null) {
						obj.GetComponent<lightingline>().end = targetlist[ processcount + 1].transform;
                    }
                    else
                    {
						obj.GetComponent<lightingline>().end = actor.DameageBody.transform ;
					}
				}
				
				// Each line lasts 0.4 seconds.
				Destroy(obj,0.4f);
			}//끝까지 찾았으면 없앰
			else 
			{
				Destroy(this.gameObject);
			}
			processcount++;
		}
		playtime += Time.deltaTime ;
		playtime = 0;
	}
}
