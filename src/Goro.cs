/*
 * Goro is an enemy pet with a single-target melee hit. onAttack damages the target that
 * gamemanager gives for this pet, skips it when it is absent or already dead, and spawns a hit
 * effect at the target's position.
 */
using UnityEngine;
using System.Xml.Serialization;
using Net;

public class Goro : EnemyPet
{
    public Goro()
    {
    }

    private void onAttack(int type)
    {
        float damage = m_fWeaponDamage + m_fWeaponDamage * m_fAddBuffWeaponDamageRate * 0.01f;
        GameObject target = gamemanager.Instance.GetPetTarget(gameObject);
        if (target != null)
        {
            Actor actor = target.GetComponent<Actor>();
            if (actor.IsActorState(E_ACTOR_STATE.Death))
                return;
            GameObject Obj = BiSingleton<EffectMgr>.Instance.GetEffect("Pet_Goro_attack01_hit_01", true);
            Obj.transform.position = target.transform.position;

            bool isCritical = false;
            // The damage type comes from m_Data.AtkAtt.
            damage = actor.GetDamageCalc(damage, ref isCritical, (E_DAMAGE_TYPE)m_Data.AtkAtt, gameObject, null, null, null);
            actor.OnDamage(damage, isCritical, 0, 0, Vector3.zero, gameObject);
        }
    }
}
