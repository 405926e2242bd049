/*
 * A temporary helper pet that, on each attack, heals the living teammate with the lowest HP as
 * reported by ZoneMng. The heal amount is derived from the owner's skill row in m_parentSkillData.
 * A coroutine started in Init polls the owner once per second and removes the helper as soon as
 * the owner is gone or at zero HP. AddGainExp and AttackedPull are overridden to do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AngelicaSlave : Pet
{
    public PatnerActiveSkillData m_parentSkillData = null;  // 주인님의 스킬 정보

    public override void PrevInit()
    {
        base.PrevInit();

        m_speed = 2.5f;

        m_AttackType = 1;       // AnimationType.cs에 enum정의시 ".h" 에서 다시 변경 해야함.

        ChangeOrgShader();
    }

    public override void Init()
    {
        base.Init();

        // The owner watch starts here and runs for the helper's whole lifetime.
        StartCoroutine(CheckAliveParent());
    }

    protected override void Quit()
    {
        base.Quit();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void AddGainExp(int exp)
    {
    }

    public override void AttackedPull()
    {
        
    }

    public override void OnDamage(float fDamage, bool bCritical, float fKockDist, float fKnockDown, Vector3 AttackerDir, GameObject goAttacker, bool bShowDamageHud = false)
    {
        base.OnDamage(fDamage, bCritical, fKockDist, fKnockDown, AttackerDir, goAttacker, bShowDamageHud);
    }

    private void onAttack(int type)
    {
        // The heal amount comes from the owner's skill data, not from this pet's own weapon
        // damage.
        float healAmount = GeAttackDamage(m_parentSkillData);
        
        // 아군 체력이 제일 낮은 사람을 타겟으로 한다.
        Actor actor = BiSingleton<ZoneMng>.Instance.GetMinHpActor(this, base.m_eTeam);

        // 예외 처리
        if (actor.IsActorState(E_ACTOR_STATE.Death))
            return;

        if (actor.m_hp <= 0)
            return;

        // The heal is added first and clamped to m_fullhp only after the hud and effect, so the
        // hud shows the full heal even when the clamp cuts it.
        actor.m_hp += healAmount;
        actor.CreateHud(healAmount, putnum.PutnumType.HealType);

        // 이펙트 설정
        GameObject go_EffectMgr = BiSingleton<EffectMgr>.Instance.GetEffect("Angelica_Skill01", true);
        go_EffectMgr.layer = LayerMask.NameToLayer("GoInDungeon");
        go_EffectMgr.transform.position = actor.transform.position;

        if (actor.m_fullhp < actor.m_hp)
		{
			actor.m_hp = actor.m_fullhp;
		}
    }

    // 주인 죽으면 장기알 터진다.
    IEnumerator CheckAliveParent()
    {
        Pet cPet = gameObject.GetComponent<PetAI2>().parent.GetComponent<Pet>();

        // The loop stops once the owner object is destroyed (Unity null) or its m_hp is zero or
        // below. The helper then leaves ZoneMng and is destroyed.
        while (cPet != null && cPet.m_hp > 0)
        {
            yield return new WaitForSeconds(1.0f);
        }

        BiSingleton<ZoneMng>.Instance.DelPet(this.gameObject);
        GameObject.Destroy(gameObject);
    }
}
