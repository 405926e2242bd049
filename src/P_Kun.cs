/*
 * Kun summons helper pets and detonates them, with m_LstSummon shared by every step. OnPSkill
 * sends index 1 to Skill02, which starts _CreateSummon to load, spawn and set up one summon and
 * record it in the list. Index 2 goes to Skill03, which kills the summon with the lowest HP ratio
 * and removes it from the list. After that summon's die animation, BoomSummon damages enemies
 * within 2 units of it. GetSummonCnt reports the list's size.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class P_Kun : EnemyPet
{
    /// <summary>
    /// Holds summons added by _CreateSummon. In this class only Skill03 removes entries.
    /// </summary>
    public List<GameObject> m_LstSummon = new List<GameObject>();


    public override void Update()
    {
        base.Update();

    }

    void OnPSkill(int SkillIndex = 0)
    {

        if (SkillIndex == 1)
        {
            Skill02(SkillIndex);
        }
        else if (SkillIndex == 2)
        {
            Skill03(SkillIndex);
        }
    }
    void Skill02(int skillindex)
    {
        // The summon created does not depend on this skill data; _CreateSummon always spawns the
        // pet with the fixed id it holds.
        int skillId = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).id;
        int skillLv = gamemanager.Instance.GetPetSkill(this.gameObject, skillindex).level;
        StartCoroutine(_CreateSummon(skillLv));

    }
    void Skill03(int skillindex)
    {
        // The summon with the lowest HP ratio is chosen. With no summons, one is null and nothing
        // happens.
        GameObject one = GetMinHpBoomSummon();

        if (one != null && one.GetComponent<Pet>() != null)
        {
            Pet boompet = one.GetComponent<Pet>();
            // HP is zeroed and the Die action is set before the die01 clip length is read; that
            // length becomes the delay before the explosion.
            boompet.m_hp = 0;
            boompet.SetAction(Actor.Action.Die);

            // Requires a legacy Animation component with a clip named die01.
            float delaytime = boompet.animation["die01"].length;

            StartCoroutine(BoomSummon(delaytime, boompet));

            // The summon leaves the list now, before the explosion, so a second Skill03 during the
            // delay picks a different one.
            m_LstSummon.Remove(one);
        }
    }

    IEnumerator BoomSummon(float delay, Pet boomPet)
    {
        {
            yield return new WaitForSeconds(delay);

            // Skill data is read from slot 2 after the wait, so the level used is the one current
            // at explosion time.
            int nSkillID = gamemanager.Instance.GetPetSkill(this.gameObject, 2).id;
            int nSkillLV = gamemanager.Instance.GetPetSkill(this.gameObject, 2).level;
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, nSkillLV);
            float fAttackDamage = GeAttackDamage(cPatnerActiveSkillData);

            //폭발 데미지 적용
            List<Actor> LstActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            for (int i = 0; i < LstActor.Count; i++)
            {
                Actor cActor = LstActor[i];
                if (cActor != null)
                {

                    // Same-team actors are skipped, so the owner and the other summons take no
                    // damage.
                    if (cActor.m_eTeam == m_eTeam) continue;
                    // The radius is a fixed 2 units, measured in 3D from where the dead summon
                    // stands after the wait.
                    if (Vector3.Distance(boomPet.transform.position, cActor.transform.position) < 2)
                    {
                        bool bCritical = false;
                        float fDamage = cActor.GetDamageCalc(fAttackDamage, ref bCritical, (E_DAMAGE_TYPE)cPatnerActiveSkillData.DamageType, this.gameObject);

                        SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                        cSkillDamageInfo.Set(cPatnerActiveSkillData, this.gameObject, m_eTeam, fDamage, gameObject.transform.forward);
                        cActor.OnSkillDameage(cSkillDamageInfo, true, true);
                    }
                }
            }
        }
    }


    public IEnumerator _CreateSummon(int nSkillLv)
    {

        int petid = 1163001; //체티
        // The summon's data row comes from this fixed id, and its EngName gives the asset path
        // Pet/P_<EngName>.
        string file = DataLoader.m_PetDataList.GetData(petid).EngName;
        string path = "Pet/P_" + file;
        GameObject Res = null;
        // The asset bundle is loaded only if it is not already present, and the coroutine waits
        // for it before loading the model.
        if (AssetBundleManager.getAssetBundle(path, 1) == null)
        {
            yield return StartCoroutine(AssetBundleManager.loadassetbundle(path, 1));
        }

        Res = BiSingleton<LoadingMgr>.Instance.LoadResource("04.Models/", path) as GameObject;
        AssetBundleManager.Unload(path, 1, false);
        // If the model fails to load, nothing is spawned or added to the list.
        if (Res == null)
        {
            yield break;
        }
        Vector3	vPos = BiSingleton<ZoneMng>.Instance.GetSafeZone(transform.position);
        GameObject Obj = Instantiate(Res, new Vector3(vPos.x, vPos.y, vPos.z), Quaternion.identity) as GameObject;
        PetData petData = DataLoader.m_PetDataList.GetData(petid);

        Pet pet = Obj.GetComponent<Pet>();
        pet.m_Data = petData;
        pet.m_eTeam = m_eTeam;
        pet.m_stateData = new Net.PacketPartnerInfoAns();
        // State data is copied from the owner first, then HP is overwritten.
        pet.m_stateData.Copy(m_stateData);
        // HP is 30% of the owner's full HP, multiplied by 100 and truncated to int, so 2000 full
        // HP gives 60000.
        pet.m_stateData.HP = (int)(m_fullhp * 0.3f * 100);
        pet.m_Level = m_Level;
        pet.CalcAbility();
        pet.Reset();
        pet.AddActorState(E_ACTOR_STATE.State_LookAround | E_ACTOR_STATE.State_Attack);
        // The attack range is a two-entry array holding the minimum and maximum range from the pet
        // data.
        pet.m_attackrange = new float[2];
        pet.m_attackrange[0] = petData.AtkMinRange;
        pet.m_attackrange[1] = petData.AtkRange;
        pet.m_SummonerId = m_Data.ID;
        // After setup, the position is replaced with a second GetSafeZone result.
        Obj.transform.position = BiSingleton<ZoneMng>.Instance.GetSafeZone(transform.position);


        BiUtil.TagChange(Obj.transform, "Pet");
        BiUtil.LayerChange(Obj.transform, "Pet");

        gamemanager.Instance.AddPetAI(Obj, gamemanager.Instance.localplayer.gameObject);
        if (gamemanager.Instance.localplayer != null)
        {
            gamemanager.Instance.localplayer.childs.Add(Obj);
        }

        // Four skill slots are passed. The first three take the summon's own skill ids, the fourth
        // stays 0, and every level is 1.
        int[] skillid = new int[4];
        int[] skillLv = new int[4] { 1, 1, 1, 1 };
        skillid[0] = petData.SkillID[0];
        skillid[1] = petData.SkillID[1];
        skillid[2] = petData.SkillID[2];

        gamemanager.Instance.InitPetSkill(Obj, skillid, skillLv);

        BiSingleton<ZoneMng>.Instance.AddPet(Obj);
        // The summon joins the list only after full setup, so Skill03 cannot pick one that is
        // still being built.
        m_LstSummon.Add(Obj);
    }
    /// <summary>
    /// Returns the first summon below half its full HP, or null; entries without a Pet component
    /// are skipped. With 100 full HP, a summon at 49 qualifies and one at 50 does not.
    /// </summary>
    public Pet GetHaveBoomSummon()
    {
        for (int i = 0; i < m_LstSummon.Count; i++)
        {
            Pet pet = m_LstSummon[i].GetComponent<Pet>();
            if (pet == null)
                continue;

            if (pet.m_hp < (pet.m_fullhp * 0.5f))
            {
                return pet;
            }

        }
        return null;
    }

    /// <summary>
    /// Picks the summon with the lowest hp/fullhp ratio; with 30/100 and 40/200 the ratios are 0.3
    /// and 0.2, so the second wins. Because the test is &lt;=, the later entry wins ties. Returns
    /// null for an empty list, and every entry must carry a Pet component.
    /// </summary>
    public GameObject GetMinHpBoomSummon()
    {
        GameObject retpet = null;

        float minhp = 100000000;
        for (int i = 0; i < m_LstSummon.Count; i++)
        {
            Pet pet = m_LstSummon[i].GetComponent<Pet>();

            float Temphp = pet.m_hp / pet.m_fullhp;
            if (Temphp <= minhp)
            {
                minhp = Temphp;
                retpet = m_LstSummon[i];
            }

        }
        return retpet; ;

    }
    public override int GetSummonCnt()
    {
        return m_LstSummon.Count;
    }
    public override void CalcAbility()
    {
        base.CalcAbility();
    }
}
