/*
 * Runs an enemy's passive revival. OnEnter moves the enemy to the Pet layer, counts the use,
 * clears buffs and refills HP. After 1.5 seconds, SetRebirth plays the death animation backwards.
 * Once playback time is back at zero, Rebirth restores visibility, shadow, collision, pathing and
 * the HP bar, then fires IDLE. While the game state is past GAMECLEAR, OnUpdate stops advancing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
[ActionCategory("Weldato")]
public class EnemyRebirthPassiveState : FsmStateAction
{
	GameObject m_goParent; 
	PlayMakerFSM m_PlayMakerFSM;
	Enemy m_Enemy; 
	Animation m_Animation;
	string m_PlayAnimation;
	private bool m_AniStart;

	private float m_fRebirthDelay;
	const float REBIRTHTIME = 1.5f;
	public override void OnEnter()
	{
		m_goParent = Fsm.GameObject.transform.parent.gameObject;
		m_PlayMakerFSM = Fsm.GameObject.GetComponent<PlayMakerFSM>();
		m_Enemy = Fsm.GameObject.transform.parent.GetComponent<Enemy>();
		m_Animation = Fsm.GameObject.transform.parent.GetComponent<Animation>();
		// The layer change is undone in Rebirth, which sets it back to Enemy.
		m_goParent.layer = LayerMask.NameToLayer("Pet");

		m_AniStart = false;
		m_fRebirthDelay = 0.0f;
		// EnemyRebirthState sends REBIRTH_PASSIVE only while this count is below 1, so the
		// increment stops the passive being taken again.
		m_Enemy.PassiveRebirthCurCnt ++;
		m_Enemy.AddActorState(E_ACTOR_STATE.GameObjectDestroy);
		m_Enemy.CleraBuffAll();

		m_Enemy.m_hp = m_Enemy.m_fullhp;
	}
	
	public override void OnUpdate()
	{
		if (DungeonManager.m_eGameState > DungeonManager.GAMESTATE.GAMECLEAR)
			return;

		m_fRebirthDelay += Time.deltaTime;
		// Once the delay has passed, SetRebirth runs on every later frame as well. m_AniStart is
		// set on its first call and enables the rewind check below.
		if (m_fRebirthDelay > REBIRTHTIME)
		{
			SetRebirth();
		}

		if (m_AniStart)
		{
			if (m_Enemy.m_diebody != null)
			{
				// With negative speed the clip plays backwards, so time at or below 0 means the
				// death pose has rewound to its start. The time is pinned to 0 before Rebirth
				// runs.
				if ( m_Enemy.m_diebody.gameObject.animation["Take 001"].time <= 0)
				{
					m_Enemy.m_diebody.gameObject.animation["Take 001"].time = 0;
					Rebirth();
				}
			}
			else
			{
				if (m_Enemy.animControler.GetCurrentAnimationTime() <= 0)
				{
					m_Enemy.animControler.AnimationUpdate(0);
					Rebirth();
				}

			}
		}
	}
	
	public override void OnExit()
	{
		
	}

	private void SetRebirth()
	{


		if (m_Enemy.m_diebody != null)
		{
			// Speed -0.5 rewinds the corpse's clip at half speed, and OnUpdate watches its time
			// fall to zero.
			m_Enemy.m_diebody.gameObject.animation["Take 001"].speed = -0.5f;
			m_Enemy.m_diebody.gameObject.animation["Take 001"].wrapMode = WrapMode.ClampForever;
			m_Enemy.m_diebody.gameObject.animation.Play("Take 001");
			
			SkinnedMeshRenderer[] p_riffs = m_goParent.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach( SkinnedMeshRenderer p_riff in p_riffs )
			{
				foreach( Material m in p_riff.materials )
				{
				}
				
			}
		}
		else
		{
			// die02 is the fallback name when there is no die01. It is played backwards at half
			// speed through animControler.
			m_PlayAnimation = m_Enemy.GetAnimationName("die01");
			if (m_PlayAnimation == null)
			{
				m_PlayAnimation = "die02";
			}
			m_Enemy.animControler.SetInfo(m_PlayAnimation, -0.5f, WrapMode.ClampForever);
			m_Enemy.animControler.Play(m_PlayAnimation);
		}
		m_AniStart = true;

	}
	
	private void Rebirth()
	{
		m_Enemy.RebirthReSet();
		m_Enemy.ClearActorState(E_ACTOR_STATE.Death);
		m_Enemy.m_IsStart = true;
		m_goParent.layer = LayerMask.NameToLayer("Enemy");
		m_Enemy.m_searchtype = Enemy.SearchType.LocalCheck;

		if (m_Enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>())
		{
			m_Enemy.gameObject.GetComponentInChildren<FS_ShadowSimple>().gameObject.SetActive(true);
		}
		// shadowoption 0 turns the simple shadow on, 1 or 2 turn it off, and any other value
		// leaves it unchanged.
		if(gamemanager.Instance.shadowoption==0)
		{
			m_Enemy.SimpleShadowSet(true);
		}
		else if(gamemanager.Instance.shadowoption==1)
		{
			m_Enemy.SimpleShadowSet(false);
			
		}
		else if(gamemanager.Instance.shadowoption==2)
		{
			m_Enemy.SimpleShadowSet(false);
		}
		
		
		foreach (SkinnedMeshRenderer skins in m_Enemy.m_skinmeshs)
		{
			foreach( Material m in skins.materials )
			{
				m.SetFloat("_Alpha", 1.0f);
			}
		}
		m_Enemy.SetVisible(true);
		m_Enemy.enabled = true;
		
		
		m_Enemy.gameObject.GetComponent<CharacterController>().enabled = true;
		
		m_Enemy._path.ClearCorners();
		m_Enemy._pathcount = 0;
		m_Enemy.m_target = null;
		
		m_Enemy.effCome.transform.parent = m_Enemy.gameObject.transform;
		if (m_Enemy.m_diebody != null)
		{
			m_Enemy.m_diebody.gameObject.SetActive(false);
		}
		
		foreach (GameObject g in m_goParent.GetComponent<Enemy>().m_mesh)
		{
			g.gameObject.SetActive(true);
		}
		if (m_Enemy.m_diebody != null)
		{
			// Speed and wrap mode are reset so that later plays of the die clip run forward
			// normally.
			m_Enemy.m_diebody.gameObject.animation["Take 001"].speed = 1.0f;
			m_Enemy.m_diebody.gameObject.animation["Take 001"].wrapMode = WrapMode.Default;
		}
		else
		{
			m_Enemy.animControler.SetInfo(m_PlayAnimation, 1.0f, WrapMode.Default);
		}
		// NoDamage is cleared and the HP bar repositioned before IDLE hands control back.
		m_Enemy.ClearActorState(E_ACTOR_STATE.NoDamage);
		m_Enemy.m_HpUI.SetActive(true);
		m_Enemy.m_HpUI.GetComponent<EnemyHP>().SetPos();
		m_PlayMakerFSM.Fsm.Event("IDLE");
	}
}
