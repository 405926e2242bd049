/*
 * Charlene is a pet with a melee hit and three skills. onSkill picks the skill by its index, which
 * is also the slot passed to GetPetSkill. Skill01 turns her toward the nearest actor within skill
 * range, and Skill02 damages enemies in front of her. Skill03 starts a coroutine that loads and
 * spawns a summoned copy, which is removed from the zone after the skill's ObTime seconds. Update
 * keeps the Frenge action until all three skill animations have stopped, and the members are
 * protected so CharleneSummon can reuse them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Net;

public class Charlene : Pet
{
    public Charlene()
    {
    }

    public override void PrevInit()
    {
        base.PrevInit();
        m_speed = 2.5f;
    }

    /// <summary>
    /// Returning early skips base.Update while any skill animation plays; after that the pet drops
    /// back to Idle.
    /// </summary>
    public override void Update()
    {
        CheckSkill();
        if (m_action == Action.Frenge)
        {
            if (animControler.IsPlaying("skill01") || animControler.IsPlaying("skill02") || animControler.IsPlaying("skill03"))
                return;
            SetAction(Action.Idle);
        }
        base.Update();
    }

    protected void onAttack(int type)
    {
        float damage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        List<Actor> list = ZoneMng.Instance.GetAllActor(false);

        bool isImpulse = false;
        float distance = 0;
        CharacterPushType pushdata = gamemanager.Instance.getpushdata(player, currentanimationname);
        if (pushdata != null)
        {
            animControler.Pause(pushdata.StiffTime);
            // One roll per swing decides knockback for every enemy that this swing hits.
            if (Random.Range(0.0f, 1.0f) <= pushdata.BlowChance)
            {
                isImpulse = true;
                distance = pushdata.Distance;
            }
        }

        foreach (Actor item in list)
        {
            if (!item.gameObject.activeInHierarchy)
                continue;

            if (GetComponent<Actor>().m_eTeam != item.m_eTeam)
            {
                Vector3 temp = item.gameObject.transform.position - attackposition.transform.position;
                float distancllength = Mathf.Sqrt(temp.x * temp.x + temp.z * temp.z);
                // The hit range is the radius of the SphereCollider on attackposition, compared
                // with the target's x–z distance.
                float attackrange = attackposition.GetComponent<SphereCollider>().radius;
                if (distancllength <= attackrange)
                {
                    if (isImpulse)
                    {
                        if (item.gameObject.GetComponent<Enemy>() != null && item.gameObject.GetComponent<Enemy>() != null)
                        {
                            // Targets with an Enemy component move to the last corner of a path
                            // toward a point distance units behind their own facing.
                            NavMesh.CalculatePath(item.gameObject.transform.position, item.gameObject.transform.position - item.gameObject.transform.forward * distance, 255, item.gameObject.GetComponent<Enemy>()._path);
                            if (item.gameObject.GetComponent<Enemy>()._path.corners.Length > 0)
                                item.gameObject.transform.position = item.gameObject.GetComponent<Enemy>()._path.corners[item.gameObject.GetComponent<Enemy>()._path.corners.Length - 1];

                        }
                    }
                    bool isCritical = false;
                    float finalDamage = item.GetDamageCalc(damage, ref isCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject, null, null, null);
                    item.OnDamage(finalDamage, isCritical, 0, 0, Vector3.zero, gameObject, false);
                }
            }
        }


    }

    protected void onSkill(int index)
    {
        if (m_Data != null)
        {
            if (index == 0)
            {

                Skill01(index);
            }
            else if (index == 1)
            {

                Skill02(index);
            }
            else if (index == 2)
            {

                Skill03(index);
            }
        }
        else
        {
            Debug.LogWarning("** m_Data is null");
        }
    }

    protected void Skill01(int skillindex)
    {
        int id = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
        int level = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
        PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);

        // When no actor lies within skillrange, target is null and Charlene does not turn.
        Actor target = ZoneMng.Instance.GetMinDistanceActor(this, skilldata.skillrange);

        if (target != null)
        {
            lookenemy(target.gameObject);
        }
    }

    protected void Skill02(int skillindex)
    {
        int id = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
        int level = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
        PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);

        float damage = (m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * skilldata.Damage * 0.01f;

        List<Actor> list = ZoneMng.Instance.GetAllActor(false);
        for (int i = 0; i < list.Count; i++)
        {
            Actor actor = list[i];
            if (!actor.gameObject.activeInHierarchy)
                continue;
            if (GetComponent<Actor>().m_eTeam != actor.m_eTeam)
            {
                // The area is centred one unit ahead of Charlene, because transform.forward has
                // length one, and the test uses full 3D distance with a strict comparison. With
                // AtkArea 3, an enemy 3.5 units straight ahead is 2.5 from the centre and is hit.
                if (Vector3.Distance(transform.position + transform.forward, actor.transform.position) < skilldata.AtkArea)
                {
                    bool isCritical = false;
                    float skillDamage = actor.GetDamageCalc(damage, ref isCritical, (E_DAMAGE_TYPE)skilldata.DamageType, gameObject, null, null, null);
                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(skilldata, gameObject, this.m_eTeam, skillDamage, gameObject.transform.forward);
                    actor.OnSkillDameage(cSkillDamageInfo, true, true);
                }
            }
        }

    }

    protected void Skill03(int skillindex)
    {
        int id = gamemanager.Instance.GetPetSkill(gameObject, skillindex).id;
        int level = gamemanager.Instance.GetPetSkill(gameObject, skillindex).level;
        PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);


        // The summon is built from Charlene's own PetData row, looked up by m_Data.ID.
        PetData data = DataLoader.m_PetDataList.GetData(m_Data.ID);
        StartCoroutine(_CreateSummon(data, level, skilldata));
    }

    /// <summary>
    /// This runs as a coroutine so that the asset bundle load can finish before the summon is
    /// spawned.
    /// </summary>
    public IEnumerator _CreateSummon(PetData cPetData, int nSkillLv, PatnerActiveSkillData cPatnerActiveSkillData)
    {
        string file = cPetData.EngName;

        string path = new System.Text.StringBuilder().AppendFormat("Pet/P_CharleneSummon").ToString();

        GameObject Res = null;
        // The bundle is loaded only when it isn't already held, and the coroutine waits for that
        // load before the prefab is read from it.
        if (AssetBundleManager.getAssetBundle(path, 1) == null)
        {
            yield return StartCoroutine(AssetBundleManager.loadassetbundle(path, 1));
        }
        Res = BiSingleton<LoadingMgr>.Instance.LoadResource("04.Models/", path) as GameObject;
        AssetBundleManager.Unload(path, 1, false);

        GameObject newPetObj = Instantiate(Res, m_Transform.position, m_Transform.localRotation) as GameObject;
        // If Instantiate gives no object, the coroutine ends without registering anything.
        if (newPetObj == null)
        {
            yield break;
        }

        newPetObj.GetComponent<Pet>().m_eTeam = m_eTeam;

        newPetObj.transform.position = ZoneMng.Instance.GetSafeZone(transform.position);

        BiUtil.TagChange(newPetObj.transform, "Pet");
        BiUtil.LayerChange(newPetObj.transform, "Pet");
        gamemanager.Instance.AddPetAI(newPetObj, gameObject);
        Pet script = newPetObj.GetComponent<Pet>();
        script.m_ParentPlayer = m_ParentPlayer;
        // The summon gets its own new PacketPartnerInfoAns, filled from Charlene's by Copy.
        script.m_stateData = new PacketPartnerInfoAns();
        script.m_stateData.Copy(m_stateData);
        // The level is set before CalcAbility, and Init then gets the same level and index as
        // Charlene.
        script.m_Level = m_Level;
        script.CalcAbility();
        script.Init(cPetData, m_Level, m_IDX);
        script.m_attackrange = new float[2];
        script.m_attackrange[0] = cPetData.AtkMinRange;
        script.m_attackrange[1] = cPetData.AtkRange;
        script.m_eTeam = m_eTeam;

        int[] skilllv = new int[3];
        int[] skillid = new int[3];

        // Each of the first three skill ids takes its level from the matching entry in the new
        // object's PetAI2 skill list. An id with no match keeps level 0, and with several matches
        // the last one wins.
        for (int i = 0; i < 3; i++)
        {
            skillid[i] = cPetData.SkillID[i];
            for (int j = 0; j < newPetObj.GetComponent<PetAI2>().skillList.Count; j++)
            {
                if (newPetObj.GetComponent<PetAI2>().skillList[j].id == skillid[i])
                {
                    skilllv[i] = newPetObj.GetComponent<PetAI2>().skillList[j].level;
                }
            }
        }
        // Clearing the third id leaves the summon with no slot-2 skill, which is the slot onSkill
        // routes to Skill03.
        skillid[2] = 0;
        gamemanager.Instance.InitPetSkill(newPetObj, skillid, skilllv);

        script.AddActorState(E_ACTOR_STATE.Skill01 | E_ACTOR_STATE.SkillTarget01 | E_ACTOR_STATE.ActionEnd);
        ZoneMng.Instance.AddPet(newPetObj);

        // After ObTime seconds, DestoryClone removes the summon from ZoneMng.
        StartCoroutine(DestoryClone(newPetObj, cPatnerActiveSkillData.ObTime));
    }

    private IEnumerator DestoryClone(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        ZoneMng.Instance.DelPet(go);
    }
}
