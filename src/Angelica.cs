/*
 * A pet whose basic attack damages its current target and whose three skill slots heal teammates,
 * clear teammates' debuffs, or spawn a temporary helper pet after a delay. Both onAttack and
 * onSkill take the pet's weapon damage raised by the buff-rate percentage, and onSkill also
 * multiplies it by the Damage percentage of the slot's skill row. Update keeps the Frenge action
 * while any of the three skill animations is playing, then switches to Idle. The helper copies
 * this pet's team, level and state data, and it leaves the zone after thirty seconds.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;

public class Angelica : Pet
{
    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;

        m_AttackType = 1;       // AnimationType.cs에 enum정의시 ".h" 에서 다시 변경 해야함.
    }

    protected override void Quit()
    {
        base.Quit();
    }

    public override void Update()
    {
        // CheckSkill runs before the Frenge check, so the early return below never skips it.
        this.CheckSkill();
        if (m_action == Actor.Action.Frenge)
        {
            // While a skill animation is still playing, the method returns before base.Update, so
            // the base logic cannot change the action mid-animation. Once none is playing, the
            // action drops to Idle and base.Update still runs in the same frame.
            if (this.animControler.IsPlaying("skill01") 
                || this.animControler.IsPlaying("skill02") 
                || this.animControler.IsPlaying("skill03"))
                return;

            SetAction(Actor.Action.Idle);
        }
        base.Update();
    }

    public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false )
	{
		base.OnDamage(fDamage, bCritical, fKockDist, fKnockDown, AttackerDir, goAttacker, bShowDamageHud);
	}

    private void onAttack(int type)
    {
        // The buff rate is a percentage. With weapon damage 100 and rate 20, damageCalc = 100 +
        // 100 * 20 * 0.01 = 120.
        float damageCalc = this.m_fWeaponDamage + this.m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f; 
        // With no target the attack does nothing. A dead target also ends it before any effect
        // spawns.
        if (gamemanager.Instance.GetPetTarget(base.gameObject) != null)
        {
            Actor actor = gamemanager.Instance.GetPetTarget(base.gameObject).GetComponent<Actor>();
            if (actor.IsActorState(E_ACTOR_STATE.Death))
			{
				return;
			}
            
            GameObject go_EffectMgr = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", true);
            go_EffectMgr.transform.position = gamemanager.Instance.GetPetTarget(base.gameObject).transform.position;
			
			bool crtRegity = false;
            // GetDamageCalc turns the raw value into final damage using the pet data's attack
            // attribute. It sets crtRegity through ref, and OnDamage then receives it as the
            // critical flag.
            float fDamage = actor.GetDamageCalc(damageCalc, ref crtRegity, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject);

            actor.OnDamage(fDamage, crtRegity, 0, 0, Vector3.zero, this.gameObject);
            // The hud is given damageCalc, the value before GetDamageCalc, not the fDamage passed
            // to OnDamage.
            actor.DamageHud(false, damageCalc, putnum.PutnumType.DemageType);
        }
    }

    private void onSkill(int index)
    {
        // The index selects the skill slot, and that slot's id and level select the
        // PatnerActiveSkillData row.
        int id = gamemanager.Instance.GetPetSkill(base.gameObject, index).id;
        int level = gamemanager.Instance.GetPetSkill(base.gameObject, index).level;

        PatnerActiveSkillData data = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);

        // data.Damage is also a percentage. With weapon 100, buff rate 20 and Damage 150, the
        // result is (100 + 20) * 150 * 0.01 = 180.
        float damageCalc = (this.m_fWeaponDamage + this.m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f) * data.Damage * 0.01f;
        if (index == 0)
        {
            // Index 0 heals every active, living actor on this pet's team by damageCalc and plays
            // an effect on each one healed.
            List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);

            GameObject go_EffectMgr = null;

            foreach (Actor actor in allActor)
            {
                if (!actor.gameObject.activeInHierarchy) // 비 활성화면 범위에서 제외시킨다.
                    continue;

                if (actor.IsActorState(E_ACTOR_STATE.Death))
                    continue;

                if (actor.m_hp <= 0)
                    continue;

                if(actor.IsActorState(E_ACTOR_STATE.Death))
                    continue;

                float healAmount = damageCalc;

                // Teams are compared through this object's Actor component. Actors on other teams
                // are passed over untouched.
                if (base.GetComponent<Actor>().m_eTeam == actor.m_eTeam)
                {
                    actor.m_hp += healAmount;
					
					// 이펙트 설정
					go_EffectMgr = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", true);
                    go_EffectMgr.layer = LayerMask.NameToLayer("GoInDungeon");
                    go_EffectMgr.transform.position = actor.transform.position;

                    // HP is raised first and then clamped. An actor at 950 of 1000 healed by 180
                    // ends at 1000, while the hud still shows 180.
                    if (actor.m_fullhp < actor.m_hp)
					{
						actor.m_hp = actor.m_fullhp;
					}
					
					actor.RefreshUIHp();
                    actor.DamageHud(false, healAmount, putnum.PutnumType.HealType);
                }
            }

			// 전체 이펙트도 플레이
			go_EffectMgr = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", true);
            // One more effect plays at this pet's own position after the loop, even if no teammate
            // was healed.
            go_EffectMgr.transform.position = base.transform.position;
            go_EffectMgr.layer = LayerMask.NameToLayer("GoInDungeon");
        }
        else if (index == 1)
        {
            // Index 1 clears debuffs on each active, non-dead teammate. Unlike index 0, it does
            // not look at m_hp.
            List<Actor> allActor = BiSingleton<ZoneMng>.Instance.GetAllActor(false);
            for (int i = 0; i < allActor.Count; i++)
            {
                Actor actor = allActor[i];
                if (!actor.gameObject.activeInHierarchy) // 비 활성화면 범위에서 제외시킨다.
                    continue;

                if (actor.IsActorState(E_ACTOR_STATE.Death))
                    continue;

                if (base.GetComponent<Actor>().m_eTeam == actor.m_eTeam)
                {
                    actor.ClearDeBuf();
                }
            }
        }
        else if (index == 2)
        {
            // Index 2 only starts the coroutine, so the helper appears later rather than during
            // this call.
            StartCoroutine(_CreateSlave(data, level));
        }
    }

    // 석상 패시브 연출을 위함
    public IEnumerator _CreateSlave( PatnerActiveSkillData cPatnerActiveSkillData, int nSkillLv)
    {
        // Nothing is loaded or spawned until this wait ends.
        yield return new WaitForSeconds(5.5f);

        string file = "P_AngelicaSlave";
        string path = new StringBuilder().AppendFormat("Pet/{0}", file).ToString();

		GameObject Res = null;

        // The bundle is loaded only when getAssetBundle returns null. The prefab is then read
        // through LoadingMgr and the bundle released before instantiation.
        if (AssetBundleManager.getAssetBundle(path, E_ResourceType.E_ASSETBUNDLE_PET) == null)
		{
			yield return StartCoroutine(AssetBundleManager.loadassetbundle(path, E_ResourceType.E_ASSETBUNDLE_PET));
		}
		
		Res = BiSingleton<LoadingMgr>.Instance.LoadResource ("04.Models/", path) as GameObject;
		
        AssetBundleManager.Unload(path, E_ResourceType.E_ASSETBUNDLE_PET, false);
        
        Vector3 vPos = this.transform.position;
        // This spawn position is replaced further down by the fx_skill04_Pos child's transform.
        GameObject Obj = (GameObject)GameObject.Instantiate(Res, new Vector3(vPos.x, vPos.y, vPos.z), Quaternion.identity);

        // 데이터 세팅
        PetData petData = DataLoader.m_PetDataList.GetData(9000001);        // 주인과 동일한 석상의 슬레이브가 생성됨

        // m_Data comes from the fixed pet data row fetched above, while team, state data and level
        // come from this pet. CalcAbility therefore works from the copied level, and m_hp is then
        // set to the resulting m_fullhp.
        Obj.GetComponent<Pet>().m_Data = petData;
        Obj.GetComponent<Pet>().m_eTeam = this.m_eTeam;

        Obj.GetComponent<Pet>().m_stateData = new Net.PacketPartnerInfoAns();
        Obj.GetComponent<Pet>().m_stateData = new Net.PacketPartnerInfoAns();
        Obj.GetComponent<Pet>().m_stateData.Copy(this.m_stateData);

        Obj.GetComponent<Pet>().m_Level = this.m_Level;
        Obj.GetComponent<Pet>().CalcAbility();
        Obj.GetComponent<Pet>().m_hp = Obj.GetComponent<Pet>().m_fullhp;
        // The skill row passed in becomes the helper's m_parentSkillData, which AngelicaSlave uses
        // to compute its heal.
        Obj.GetComponent<AngelicaSlave>().m_parentSkillData = cPatnerActiveSkillData;

        Obj.GetComponent<Pet>().m_SummonerId = this.m_Data.ID;
        
        // The helper takes both position and rotation from the fx_skill04_Pos child of this pet.
        Obj.transform.position = this.transform.FindChild("fx_skill04_Pos").position;
        Obj.transform.rotation = this.transform.FindChild("fx_skill04_Pos").rotation;

        BiUtil.TagChange(Obj.transform, "Pet");
        BiUtil.LayerChange(Obj.transform, "Pet");

        // AddPetAI receives this pet as its second argument. AngelicaSlave later reads its owner
        // through PetAI2.parent.
        gamemanager.Instance.AddPetAI(Obj, base.gameObject);

        // All four skill ids stay 0, each at level 1.
        int[] skillid = new int[4];
        int[] skillLv = { 1, 1, 1, 1 };
        gamemanager.Instance.InitPetSkill(Obj, skillid, skillLv);

        // Both flags are combined and added in a single AddActorState call.
        Obj.GetComponent<Pet>().AddActorState(E_ACTOR_STATE.fullinvincible | E_ACTOR_STATE.Enemy_notarget);
        BiSingleton<ZoneMng>.Instance.AddPet(Obj);


        // After 30 seconds the helper is removed from ZoneMng before its object is destroyed.
        yield return new WaitForSeconds(30.0f);

        BiSingleton<ZoneMng>.Instance.DelPet(Obj);
        GameObject.Destroy(Obj);
    }
}
