/*
 * Runs an enemy's death as a PlayMaker state. OnEnter hides the HP bar, shadows and status
 * effects, moves the parent object to the "Pet" layer, starts the death animation either on the
 * separate die body (the explosion path) or through animControler, and credits the enemy's exp.
 * OnUpdate then splits. An enemy whose once-per-death rebirth passive is still unused
 * (PassiveRebirthCurCnt below 1) holds its last death frame and sends SEND_EVENT_DIE without being
 * removed. Any other enemy counts toward clear conditions and drops loot after 1 second, then
 * sinks and fades for m_DownTime before it is taken out of the zone.
 */
using UnityEngine;
using System.Collections.Generic;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("Weldato")]
public class EnemyDieState : FsmStateAction
{
	
	private GameObject m_goParent = null;
    private PlayMakerFSM m_PlayMakerFSM;
    private Enemy m_Enemy;
	
	private float m_fDelayTime;
	
	private bool m_bRebirth = false;
	/// <summary>
	/// Seconds of sinking and fading after the drop. OnEnter resets it to 1, so OnUpdate counts
	/// down from 1, not from this initializer.
	/// </summary>
	private float m_DownTime = 3;
	/// <summary>
	/// Set once the clear-condition count and DropObject have run, so they happen only one time; it
	/// also starts the sink-and-fade countdown in OnUpdate.
	/// </summary>
	private bool m_bGroundDownFlag = false;
	
	/// <summary>
	/// True when the enemy has a die body; selects whether OnUpdate watches the die body's "Take
	/// 001" clip or animControler.
	/// </summary>
	bool m_bExplosion = false;
	Color m_color = Color.white;
	
	//프로퍼티 알파 값 보간을 위한 데이터
    float m_Alpha = 0;
    private string m_PlayAnimation;

    private float m_CurDieAniTime = 0; //죽는 모션이 끝나고 FBX메세지로 이벤트 호출을 해도 되지만 안된는 경우가 있어서 시간으로 체크함
    public override void  OnEnter()
    {
        m_goParent = base.Fsm.GameObject.transform.parent.gameObject;
        m_PlayMakerFSM = base.Fsm.GameObject.GetComponent<PlayMakerFSM>();
        m_Enemy = base.Fsm.GameObject.transform.parent.GetComponent<Enemy>();

        //HP 표시 비활성화
        if (m_Enemy.m_HpUI)
            m_Enemy.m_HpUI.SetActive(false);

        if (m_Enemy.m_shadow != null)
            m_Enemy.m_shadow.SetActive(false);

        m_goParent.layer = LayerMask.NameToLayer("Pet");

        if (m_Enemy.m_diebody != null)
        {
            m_Enemy.setcolor(m_Enemy.BodyColor);
            m_Enemy.m_diebody.gameObject.SetActive(true);
            SkinnedMeshRenderer[] renders = m_Enemy.m_diebody.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer renderer in renders)
            {
                // Starts each die-body material fully opaque through the same _Alpha property that
                // OnUpdate lowers while fading.
                foreach (Material material in renderer.materials)
                {
                    material.shader = Shader.Find(material.shader.name);
                    material.SetFloat("_Alpha", 1.0f);
                }
            }
            // m_goParent's Enemy is the same component as m_Enemy, since both come from the FSM
            // object's parent; its m_mesh weapon objects are hidden while the die body is shown.
            foreach (GameObject m_weapon in m_goParent.GetComponent<Enemy>().m_mesh) // 컴포넌트 있음. 죽은 몹 무기 숨기기
            {
                m_weapon.gameObject.SetActive(false);
            }
            //부활 한번 남았으면 부활 처리.
            if (m_Enemy.PassiveRebirthCurCnt < 1 && m_Enemy.IsPassive(E_MONSTER_PASSIVE.OnceRebirthCaseDeath))
            {
                // ClampForever holds the last frame so OnUpdate can see the clip time reach 1 and
                // keep the pose; NoDamage keeps the body from taking hits meanwhile.
                m_Enemy.animation.Stop();
                m_Enemy.AddActorState(E_ACTOR_STATE.NoDamage);
                m_Enemy.m_diebody.gameObject.animation["Take 001"].speed = 1.0f;
                m_Enemy.m_diebody.gameObject.animation["Take 001"].wrapMode = WrapMode.ClampForever;
                m_Enemy.m_diebody.gameObject.animation.Play("Take 001");
            }
            else
            {
                m_Enemy.animation.Stop();
                m_Enemy.m_diebody.gameObject.animation["Take 001"].wrapMode = WrapMode.Default;
                m_Enemy.m_diebody.gameObject.animation.Play("Take 001");
            }
			
            m_bExplosion = true;
        }
        else
        {
            m_bExplosion = false;
		
            m_PlayAnimation = m_Enemy.GetAnimationName("die01");
		
            if (m_PlayAnimation == null)
                m_PlayAnimation = "die02";
			
			
			
            //부활몹 데쓰 처리.
            if (m_Enemy.PassiveRebirthCurCnt < 1 && m_Enemy.IsPassive(E_MONSTER_PASSIVE.OnceRebirthCaseDeath))
            {
                // Same split as the die-body branch: clamp forever at speed 1 while rebirth is
                // pending, otherwise the default wrap mode with 0.3f passed to Play.
                m_Enemy.animControler.SetInfo(m_PlayAnimation, 1.0f, WrapMode.ClampForever);
                m_Enemy.animControler.Play(m_PlayAnimation);
            }
            else
            {
                m_Enemy.animControler.SetInfo(m_PlayAnimation, WrapMode.Default);
                m_Enemy.animControler.Play(m_PlayAnimation, 0.3f);
            }
        }
		
		if(m_Enemy.GetComponentInChildren<FS_ShadowSimple>() != null)
        {
            m_Enemy.GetComponentInChildren<FS_ShadowSimple>().gameObject.SetActive(false);
		}
		
        
        m_bRebirth = m_Enemy.IsActorState(E_ACTOR_STATE.Rebirth);

        // Per-entry state is reset here because the same action instance runs again each time the
        // state is entered: 1 second of sinking, no fade yet, die clock at 0.
        m_bGroundDownFlag = false;
        m_DownTime = 1.0f;
        m_Alpha = 0.0f;
		
		m_CurDieAniTime = 0;
        m_color = m_Enemy.BodyColor;

        if (m_goParent.GetComponent<NJGMapItem>() != null)
        {
            m_goParent.GetComponent<NJGMapItem>().enabled = false;
        }

		
        if (gamemanager.Instance.localplayer.player == gamemanager.Job_Type.IS_JOB_BERSERKER)
        {
            gamemanager.Instance.localplayer.AddCriBuffer();
        }
        m_Enemy.CleraBuffAll();
        m_Enemy.SimpleShadowSet(false);
        m_Enemy.effFreezing.SetActive(false);
        if (m_Enemy.effStun != null)
        {
            m_Enemy.effStun.SetActive(false);
        }
        m_Enemy.effCome.SetActive(false);
        // Exp is credited on every entry into the state, before any rebirth check.
        DungeonPlayInfo.AddGainExp(m_Enemy.m_Data.exp);
        m_Enemy.m_DropPosition = m_Enemy.transform.position;
        m_Enemy.DestoryAttachEffects();
    }
	
    public override void OnUpdate()
    {	
        // Attached effects are cleared every frame, not just on entry, so effects attached after
        // death are removed too.
        m_Enemy.DestoryAttachEffects();

        m_CurDieAniTime += Time.deltaTime;

        if (!m_bExplosion)
        {
            //부활 몹이면.
            if (m_Enemy.PassiveRebirthCurCnt < 1 && m_Enemy.IsPassive(E_MONSTER_PASSIVE.OnceRebirthCaseDeath))
            {
                // Rebirth path: waits for the clip time to reach 1, pins it there, clears
                // GameObjectDestroy and sends SEND_EVENT_DIE; this path skips the drop, the
                // sinking and the zone removal.
                if (m_Enemy.animControler.GetCurrentAnimationTime() >= 1)
                {
                    m_Enemy.animControler.AnimationUpdate(1);
                    m_Enemy.ClearActorState(E_ACTOR_STATE.GameObjectDestroy);
                    m_PlayMakerFSM.SendEvent("SEND_EVENT_DIE");
                    return;
                }
            }
            else if (m_CurDieAniTime > 1.0f && m_bGroundDownFlag == false)
            {

                SetClearConditionValue();

                m_Enemy.DropObject();
                m_bGroundDownFlag = true;
            }
        }
        else
        {

            if (m_Enemy.PassiveRebirthCurCnt < 1 && m_Enemy.IsPassive(E_MONSTER_PASSIVE.OnceRebirthCaseDeath))
            {
                // Same wait on the die body's "Take 001" clip, whose time is pinned at 1 so the
                // pose holds.
                if (m_Enemy.m_diebody.gameObject.animation["Take 001"].time >= 1)
                {
                    m_Enemy.m_diebody.gameObject.animation["Take 001"].time = 1;

                    m_Enemy.ClearActorState(E_ACTOR_STATE.GameObjectDestroy);
                    m_PlayMakerFSM.SendEvent("SEND_EVENT_DIE");

                    return;
                }
            }
            else if (m_CurDieAniTime > 1.0f && m_bGroundDownFlag == false)
            {
                SetClearConditionValue();

                m_Enemy.DropObject();
                m_bGroundDownFlag = true;
            }
        }

        // Down phase: m_DownTime runs from 1 to 0 while the parent sinks 0.3 units per second,
        // about 0.3 units in all.
        if (m_bGroundDownFlag == true)
        {	
            m_DownTime -= Time.deltaTime;
            if (m_DownTime <= 0)
            {
                // The monster is deleted from the zone before the zone and dungeon clear checks
                // run; Death is added and SEND_EVENT_DIE sent after them.
                ZoneMng.Instance.Del(ZoneMng.Instance.CurZoneID, eObjectType.Monster, m_Enemy.gameObject);

            	ZoneClearCondition clearCondtion = ZoneMng.Instance.GetZoneClearCondition(ZoneMng.Instance.CurZoneID);
            	m_Enemy.m_IsStart = false;

                if (clearCondtion)
                {
                	clearCondtion.CheckZoneClearCondition();
                }

                DungeonClearCondition _dungeonClear = ZoneMng.Instance.GetDungeonClearCondition();

                if (_dungeonClear)
                {
                    _dungeonClear.CheckDungeonClearCondition();
                }

                m_Enemy.AddActorState(E_ACTOR_STATE.Death);

            	m_PlayMakerFSM.SendEvent("SEND_EVENT_DIE");

                ChechReduceRebirthEnemyDelayTime();

            }
            else
            {
                // 몹이 아래로 이동하도록 한다.
                float _Height = m_goParent.transform.position.y - (0.3f * Time.deltaTime);
                m_goParent.transform.position = new Vector3(m_goParent.transform.position.x, _Height, m_goParent.transform.position.z);

                SkinnedMeshRenderer[] renders = m_goParent.GetComponentsInChildren<SkinnedMeshRenderer>();
                foreach (SkinnedMeshRenderer renderer in renders)
                {
                    foreach (Material material in renderer.materials)
                    {
                        // m_Alpha grows by 0.4 per second for every material visited each frame.
                        // With 2 materials at 60 fps it gains about 0.0133 per frame, so 1 second
                        // of down time leaves alpha near 0.2; Mathf.Min keeps it from going below
                        // 0.
                        m_Alpha += Time.deltaTime * 0.4f;
                        material.SetFloat("_Alpha", 1 - Mathf.Min(m_Alpha, 1.0f));
                    }
                }


            }
        }
    }

    /// <summary>
    /// Advances dungeon clear-condition counters for this kill. Raid boss mode or a missing
    /// DungeonClearCondition returns before anything changes, SetQuestGoal included.
    /// </summary>
    void SetClearConditionValue()
    {
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS)
        {
            return;
        }

        int _curMap = ZoneMng.Instance.CurZoneID;
        int _enemyID = m_Enemy.m_MobDataID;
        DungeonClearCondition m_DungeonCondtion = ZoneMng.Instance.GetDungeonClearCondition();

        if (m_DungeonCondtion == null)
        {
            return;
        }

        if (m_DungeonCondtion)
        {
            for (int i = 0; i < m_DungeonCondtion.m_ClearConditionList.Count; i++)
            {
                ClearContionValue value = m_DungeonCondtion.m_ClearConditionList[i];

                switch (value.m_eZoneClearCondition)
                {
                    case EZoneClearCondition.Static_Monster:
                        {
                            // m_SubValue[0] holds comma-separated mob IDs. RemoveEmptyEntries
                            // drops blanks, so "101,,102" yields 101 and 102, and each entry equal
                            // to m_MobDataID adds 1 to the achieved count.
                            string[] mobID = value.m_SubValue[0].Split(new char[1] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                            for (int j = 0; j < mobID.Length; j++)
                            {
                                if (int.Parse(mobID[j]) == _enemyID)
                                {
                                    //전체 갯수에서 몇마리 잡아야 하는지...
                                    int index = m_DungeonCondtion.GetIndex(EZoneClearCondition.Static_Monster, _enemyID);

                                    // GetIndex gives -1 when no entry matches, and then nothing is
                                    // counted.
                                    if (index != -1)
                                    {
                                        int archiveValue = m_DungeonCondtion.GetArchiveValue(index);
                                        m_DungeonCondtion.SetArchiveValue(index, archiveValue + 1);
                                    }
                                }
                            }
                        }

                        break;

                    case EZoneClearCondition.GetItem:
                        {
                            // m_SubValue[1] is a percent chance. Int Random.Range(0, 100) returns
                            // 0 to 99 and the test is >=, so 30 succeeds on rolls 0 to 30, 31 in
                            // 100. 100 always succeeds, and 0 still succeeds on a roll of 0.
                            int percentValue = int.Parse(value.m_SubValue[1]);

                            if (percentValue >= Random.Range(0, 100))
                            {
                                //전체 갯수에서 몇마리 잡아야 하는지...
                                int index = m_DungeonCondtion.GetIndex(EZoneClearCondition.GetItem, _enemyID);

                                if (index != -1)
                                {
                                    int archiveValue = m_DungeonCondtion.GetArchiveValue(index);
                                    m_DungeonCondtion.SetArchiveValue(index, archiveValue + 1);
                                }
                            }
                        }
                        break;
                }
            }
        }

        ZoneMng.Instance.SetQuestGoal();
    }

    /// <summary>
    /// Only in a wave quest with no monsters left alive in the current zone: one enemy from
    /// GetEnemysCaseRebirth gets CurDelayRegeon set to its DelayRegeon.
    /// </summary>
    void ChechReduceRebirthEnemyDelayTime()
    {
        QuestData questData = DataLoader.m_QuestDataList.GetData(gamemanager.Instance.m_playquestid);

        if (questData.questType == (int)EQuestType.wave)
        {
            int _iCnt = ZoneMng.Instance.GetZoneAliveMonsterCount(ZoneMng.Instance.CurZoneID);

            //몬스터 수가 없을 경우....
            if (_iCnt <= 0)
            {
                List<Actor> RebirthList = ZoneMng.Instance.GetEnemysCaseRebirth();

                // The comparison sorts in descending order, so index 0 holds the largest
                // CurDelayRegeon: values 2, 5, 3 sort to 5, 3, 2, and the enemy at 5 is reset.
                RebirthList.Sort(CompareMinDelayRegeonEnemy);

                ((Enemy)RebirthList[0]).CurDelayRegeon = ((Enemy)RebirthList[0]).DelayRegeon;
            }
        }
    }

    /// <summary>
    /// Returns 1 when a is smaller, which puts larger values first. Equal values give 0, and
    /// List.Sort does not keep their order.
    /// </summary>
    static int CompareMinDelayRegeonEnemy(Actor a, Actor b)
    {
        Enemy enemyA = (Enemy)a;
        Enemy enemyB = (Enemy)b;

        if (enemyA.CurDelayRegeon < enemyB.CurDelayRegeon)
        {
            return 1;
        }
        else if (enemyA.CurDelayRegeon > enemyB.CurDelayRegeon)
        {
            return -1;
        }

        return 0;
    }
}
