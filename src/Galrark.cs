/*
 * Galrark is a support enemy pet with two skills chosen by OnPSkill: index 1 lowers the cooldowns
 * of nearby teammates, and index 2 revives one dead teammate at random. A revived pet is
 * re-enabled and moved to the local player. When the chosen actor is gamemanager's tempLocalPlayer
 * and localplayer is set, the two player references are swapped and the other player object is
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Net;

public class Galrark : EnemyPet
{
    public Galrark()
    {
    }
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Only indices 1 and 2 do anything; index 0 and all other values are ignored.
    /// </summary>
    private void OnPSkill(int SkillIndex = 0)
    {
        if (m_Data != null)
        {
            if (SkillIndex == 1)
            {
                OnPSkill_02(SkillIndex);
            }
            else if (SkillIndex == 2)
            {
                OnPSkill_03(SkillIndex);
            }
        }
    }

    private void OnPSkill_02(int SkillIndex)
    {
        if (m_Data != null)
        {
            int id = gamemanager.Instance.GetPetSkill(gameObject, SkillIndex).id;
            int level = gamemanager.Instance.GetPetSkill(gameObject, SkillIndex).level;
            PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);
            float skillDamage = GeAttackDamage(skilldata);
            List<Actor> list = ZoneMng.Instance.GetAllActor(false);

            for (int i = 0; i < list.Count; i++)
            {
                Actor actor = list[i];
                if (!actor.gameObject.activeInHierarchy)
                    continue;
                // This picks same-team actors, Galrark itself included, and the distance check
                // that follows is 3D and inclusive.
                if (m_eTeam == actor.m_eTeam)
                {
                    if (Vector3.Distance(transform.position, actor.transform.position) <= skilldata.AtkArea)
                    {
                        // Every buff entry whose code equals 109 calls DecCoolDown with that
                        // entry's value, so two such entries reduce the cooldown twice; this loop
                        // does not stop at a zero entry.
                        for (int debuff = 0; debuff < skillinfo.MAX_SKILL_EFFECT; debuff++)
                        {
                            if (skilldata.Buff[debuff] == 109)
                            {
                                float CoolTimeDcVal = skilldata.BuffValue[debuff];
                                actor.DecCoolDown(CoolTimeDcVal);

                            }
                        }
                    }
                }
            }


        }
    }

    private void OnPSkill_03(int SkillIndex)
    {
        if (m_Data != null)
        {
            int id = gamemanager.Instance.GetPetSkill(gameObject, SkillIndex).id;
            int level = gamemanager.Instance.GetPetSkill(gameObject, SkillIndex).level;
            PatnerActiveSkillData skilldata = DataLoader.m_PatnerActiveSkillDataList.GetData(id, level);
            float skillDamage = GeAttackDamage(skilldata);
            List<Actor> targetList = ZoneMng.Instance.GetDeathAllActor(m_eTeam);
            List<Actor> actor = new List<Actor>();
            for (int i = 0; i < targetList.Count; i++)
            {
                Actor target = targetList[i];
                // Active objects are skipped, so the only candidates are deactivated actors of the
                // team that carry the Death state.
                if (target.gameObject.activeInHierarchy)
                    continue;
                if (m_eTeam == target.m_eTeam)
                {
                    if (target.IsActorState(E_ACTOR_STATE.Death))
                    {
                        actor.Add(target);
                    }
                }
            }

            if (actor.Count == 0)
            {
                return;
            }
            // The integer overload of Random.Range excludes the upper bound: with three
            // candidates, index 0, 1 or 2 is picked.
            int rand = UnityEngine.Random.Range(0, actor.Count);
            Actor target1 = actor[rand];
            if (target1 != null)
            {
                if (gamemanager.Instance.tempLocalPlayer == target1)
                    RebirthLocalPlayer();
                else
                    RebirthPet(target1.gameObject);

                // The Death state is cleared after either revive path has run.
                target1.ClearActorState(E_ACTOR_STATE.Death);
            }
        }
        else
        {
            Debug.LogWarning("** m_Data is null");
        }
    }

    private void RebirthPet(GameObject goRebirth)
    {
        List<GameObject> m_par = ZoneMng.Instance.GetPetList();
        for (int i = 0; i < m_par.Count; i++)
        {
            if (m_par[i] == null)
                continue;

            // Pets already dead or reviving are skipped, other than the target itself.
            if (m_par[i] != goRebirth && m_par[i].GetComponent<Pet>().IsActorState(E_ACTOR_STATE.Death | E_ACTOR_STATE.Rebirth))
            {
                continue;
            }

            // Only the chosen pet is reactivated, reset and moved onto the local player's
            // position.
            if (m_par[i] == goRebirth)
            {
                m_par[i].SetActive(true);
                m_par[i].GetComponent<Pet>().Reset();
                m_par[i].transform.position = gamemanager.Instance.localplayer.transform.position;
                BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", m_par[i], BattleOBJType.Pet);
            }
        }
    }

    private void RebirthLocalPlayer()
    {
        if (gamemanager.Instance.localplayer)
        {
            Player tempLocalPlayer = gamemanager.Instance.localplayer;

            // After this swap, localplayer is the object being revived and tempLocalPlayer holds
            // the object that was the local player until now.
            gamemanager.Instance.localplayer = gamemanager.Instance.tempLocalPlayer;
            gamemanager.Instance.tempLocalPlayer = tempLocalPlayer;

            // The revived player takes the position and rotation of the object it replaces.
            gamemanager.Instance.localplayer.transform.position = gamemanager.Instance.tempLocalPlayer.transform.position;
            gamemanager.Instance.localplayer.transform.rotation = gamemanager.Instance.tempLocalPlayer.transform.rotation;
            for (int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; i++)
            {
                if (gamemanager.Instance.localplayer.m_lstPet[i] == null || gamemanager.Instance.localplayer.m_lstPet[i].script == null)
                    continue;
                Pet pet = gamemanager.Instance.localplayer.m_lstPet[i].script;
                pet.m_ParentPlayer = gamemanager.Instance.localplayer;

                // The AITest flag decides whether each pet's parent is set on its PetAI2 or its
                // PetAI component.
                if (TestManager.Instance.AITest)
                {
                    PetAI2 petAI = pet.gameObject.GetComponent<PetAI2>();
                    petAI.parent = gamemanager.Instance.localplayer.gameObject;
                }
                else
                {
                    PetAI petAI = pet.gameObject.GetComponent<PetAI>();
                    petAI.parent = gamemanager.Instance.localplayer.gameObject;
                }
            }
            gamemanager.Instance.ChangeFriendParent(gamemanager.Instance.localplayer.gameObject);
            // The replaced object is destroyed and the reference cleared, so Galrark's later
            // checks against tempLocalPlayer no longer match.
            if (gamemanager.Instance.tempLocalPlayer != null)
            {
                Destroy(gamemanager.Instance.tempLocalPlayer.gameObject);
                gamemanager.Instance.tempLocalPlayer = null;
            }

            gamemanager.Instance.localplayer.gameObject.SetActive(true);
            gamemanager.Instance.localplayer.GetComponent<Player>().Reset();
            // The revived player is reset first, and then RebirthInvisible runs with 3 seconds.
            gamemanager.Instance.localplayer.GetComponent<Player>().RebirthInvisible(3.0f);
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResetGameUI", true);
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResciveDamege", gamemanager.Instance.localplayer.gameObject, BattleOBJType.player);
        }
    }

}
