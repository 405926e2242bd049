/**
 * @brief   	Ankara 적 펫
 * @file        Ankara.cs
 */

using UnityEngine;

public class Ankara : EnemyPet
{
	/// <summary>
	/// Anchor object; onSkill02 places the summoned servant and its ready effect at its position.
	/// </summary>
	public GameObject m_servant;
    /// <summary>
    /// fireparam is a comma-separated list of child transform name, effect name and projectile
    /// speed, and all three fields are required. Nothing is fired when the child or the effect
    /// cannot be found.
    /// </summary>
    private void onAttack(string fireparam)
    {
        string[] sprit = fireparam.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        Transform fire = BiUtil.FindChild(transform, sprit[0]);
        if (fire != null)
        {
			GameObject effectobject = BiSingleton<EffectMgr>.Instance.GetEffect(sprit[1], false);

            if (effectobject == null)
            {
                return;
            }
            // The effect is used as a template: a new instance is created at the fire point with
            // the fire point's rotation.
            GameObject go = Instantiate(effectobject, fire.transform.position, fire.transform.rotation) as GameObject;
            go.layer = LayerMask.NameToLayer("GoInDungeon");
            // Direction runs from the pet's centre out through the fire point, flattened to XZ, so
            // the shot leaves the way the fire point sits relative to the body.
            Vector3 vMoveDir = -(transform.position - fire.transform.position).normalized;
            ShotObject shotobject = go.GetComponent<ShotObject>();
            shotobject.enabled = true;
            shotobject.m_dir = new Vector3(vMoveDir.x, 0, vMoveDir.z);
            // float.Parse follows the current culture, so the speed field must be written in that
            // culture's number format.
            shotobject.m_speed = float.Parse(sprit[2]);
            shotobject.crashtype = "Player";
            shotobject.goShotter = gameObject;
            // The shot carries the same buffed weapon damage as a basic hit; the buff branch below
            // only adds skill data on top of it.
            shotobject.m_dameage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;

            // While the AreaWeaponDamagePerSec buff is active, the shot carries that buff skill's
            // data, with its first effect forced to a per-second weapon-damage percent aimed at
            // enemies.
            if (IsBuff(E_BUFF_TYPE.AreaWeaponDamagePerSec))
            {
                BUFF_STATUS cBuffStatus = GetBuff(E_BUFF_TYPE.AreaWeaponDamagePerSec);
                if (cBuffStatus != null)
                {
                    int nSkillID = cBuffStatus.nSkillID;
                    int skilllevel = getSkillLV( nSkillID );
                    PatnerActiveSkillData cPatPatnerActiveSkill = DataLoader.m_PatnerActiveSkillDataList.GetData(nSkillID, skilllevel);
                    SkillDamageInfo cSkillDamageInfo = new SkillDamageInfo();
                    cSkillDamageInfo.Set(cPatPatnerActiveSkill, gameObject, m_eTeam, shotobject.m_dameage, gameObject.transform.forward);
                    cSkillDamageInfo.eEffectType[0] = E_SKILL_EFFECT_TYPE.WeapnDamagePercentPerSec;
                    cSkillDamageInfo.TargetType[0] = E_SKILL_TARGET_TYPE.Enemy;
                    shotobject.cSkillDamageInfo = cSkillDamageInfo;
                    shotobject.isSkillShake = false;
                }

            }
        }
    }


    /// <summary>
    /// Summons a servant from skill slot 1 at m_servant. It gets the skill's range, this pet's
    /// team, a 1 second start delay and a 1 second maximum attack delay, and the added
    /// EffectShooter records this pet as the shooter.
    /// </summary>
    private void onSkill02()
    {
        int skillid = gamemanager.Instance.GetPetSkill(gameObject, 1).id;
        int skilllevel = gamemanager.Instance.GetPetSkill(gameObject, 1).level;
        PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(skillid, skilllevel);
        float fAttackDamage = GeAttackDamage( cPatnerActiveSkillData );

        GameObject go = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Ankara_skill04_summon_01", true);
        go.transform.position = m_servant.transform.position;
        go.GetComponent<Ankara_Servant>().m_SkillDamageInfo = new SkillDamageInfo();
        go.GetComponent<Ankara_Servant>().m_AttackRange = cPatnerActiveSkillData.skillrange;
        go.GetComponent<Ankara_Servant>().m_eTeam = m_eTeam;
        go.GetComponent<Ankara_Servant>().m_MaxAttackDelay = 1.0f;
        go.GetComponent<Ankara_Servant>().m_StartDelay = 1.0f;
        // Set runs after the new SkillDamageInfo was assigned a few lines above and uses the
        // damage from GeAttackDamage for the slot 1 data.
        go.GetComponent<Ankara_Servant>().m_SkillDamageInfo.Set(cPatnerActiveSkillData, gameObject, m_eTeam, fAttackDamage, gameObject.transform.forward);

        go.AddComponent<EffectShooter>();
        go.GetComponent<EffectShooter>().goShotter = gameObject;

        // A separate ready effect is spawned at the same spot as the servant.
        GameObject ready = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Ankara_skill04_summon_ready_01", true);
        ready.transform.position = m_servant.transform.position;


        
    }

    /// <summary>
    /// Every passive skill listed in m_Data.SkillID attaches one "passive" effect 0.2 units above
    /// the pet. The level is taken from the skill's own slot.
    /// </summary>
    public override void OnPassive()
    {
        for (int i = 0; i < m_Data.SkillID.Length; i++)
        {
            // m_SkillLV is read with the same index as m_Data.SkillID, so it must be at least as
            // long.
            PatnerActiveSkillData cPatnerActiveSkillData = DataLoader.m_PatnerActiveSkillDataList.GetData(m_Data.SkillID[i], m_SkillLV[i]);
            if (cPatnerActiveSkillData == null)
            {
                continue;
            }

            E_PET_SKILL_TYPE eskilltype = (E_PET_SKILL_TYPE)cPatnerActiveSkillData.SkillType;
            if (eskilltype != E_PET_SKILL_TYPE.Passive)
            {
                continue;
            }

            GameObject go;
            go = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Ankara_skill03_ready_01", true);
            go.name = "passive";
            go.transform.parent = gameObject.transform;
            go.transform.localPosition = new Vector3(0.0f, 0.2f, 0.0f);

        }

        // The base passive handling runs after all passive effects have been attached.
        base.OnPassive();

    }


}
