/*
 * Turns physics trigger contacts on the state's owner into a PlayMaker event, and only while the
 * dungeon game state is Ing. Awake tells the FSM to forward the one trigger callback that matches
 * the chosen type. In battle mode, a contact by the local player or battlePlayer stores that
 * object and sends the event, and the touching object's collider is made solid. Outside battle,
 * Stay and Exit react only to the local player. Enter waits until every live pet and the player
 * have each entered once, tracked through m_EnterList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
	public class ExpandTriggerEvent : FsmStateAction
	{
		public TriggerType trigger;
		[UIHint(UIHint.Tag)]
		public FsmEvent sendEvent;
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeCollider;
		/// <summary>
		/// Distinct game objects with an Actor that have entered so far; it only grows during play
		/// and is emptied only in Reset.
		/// </summary>
		private List<GameObject> m_EnterList = new List<GameObject>();
		public override void Reset()
		{
			this.trigger = TriggerType.OnTriggerEnter;
			this.sendEvent = null;
			this.storeCollider = null;
			this.m_EnterList.Clear();
		}
		public override void Awake()
		{
			// Only the flag for the chosen type is set, and each DoTrigger method also checks
			// trigger itself, so the other callbacks do nothing.
			TriggerType triggerType = this.trigger;
			switch (triggerType)
			{
			case TriggerType.OnTriggerEnter:
				base.Fsm.HandleTriggerEnter = true;
				return;
			case TriggerType.OnTriggerStay:
				base.Fsm.HandleTriggerStay = true;
				return;
			case TriggerType.OnTriggerExit:
				base.Fsm.HandleTriggerExit = true;
				return;
			default:
				return;
			}
		}
		private void StoreCollisionInfo(Collider collisionInfo)
		{
			this.storeCollider.Value = collisionInfo.gameObject;
		}
		public override void DoTriggerEnter(Collider other)
		{
            // All three handlers ignore contacts unless the dungeon game state is Ing.
            if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
            {
                return;
            }

			if(trigger == TriggerType.OnTriggerEnter)
			{
				if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
				{
					if(other.gameObject == gamemanager.Instance.localplayer.gameObject || other.gameObject == gamemanager.Instance.battlePlayer.gameObject)
					{
						this.StoreCollisionInfo(other);
						base.Fsm.Event(this.sendEvent);
					}
					// This runs for any object touching in battle mode, not only the players, and
					// turns its collider from trigger into solid.
					if(other.gameObject.collider != null)
					{
						other.gameObject.collider.isTrigger = false;
					}
				}
				else
				{
				// Any object with an Actor counts as an entrant, and the same object is counted
				// once however often it re-enters.
				if(other.gameObject.GetComponent<Actor>() != null)
				{
					if(m_EnterList.Contains(other.gameObject) == false)
					{
						m_EnterList.Add(other.gameObject);

						// nEnter is the number of pets that must enter; nDeadEntered counts dead
						// pets already in the list so they can be taken off the entrant count.
						int nEnter = 0;
						int nDeadEntered = 0;
						for(int i = 0; i < gamemanager.Instance.localplayer.m_lstPet.Count; i++)
						{
							if(gamemanager.Instance.localplayer.m_lstPet[i] == null)
								continue;
							if(gamemanager.Instance.localplayer.m_lstPet[i].script == null)
								continue;
							// A pet in Death state or with hp at or below zero is not required to
							// enter.
							if(gamemanager.Instance.localplayer.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.Death) == true || gamemanager.Instance.localplayer.m_lstPet[i].script.m_hp <= 0f)
							{
								if(m_EnterList.Contains(gamemanager.Instance.localplayer.m_lstPet[i].script.gameObject))
									nDeadEntered ++;
								continue;
							}
							// Pets flagged NotCheckStartTrigger are neither required nor counted
							// as dead entrants.
							if (gamemanager.Instance.localplayer.m_lstPet[i].script.IsActorState(E_ACTOR_STATE.NotCheckStartTrigger) == true)
								continue;
							nEnter ++;
						}
						
						// Fires once the distinct entrants, less dead pets among them, equal the live pets plus the player.
						// With 2 live pets it fires on the third entrant.
						if(m_EnterList.Count - nDeadEntered == nEnter + 1)
						{
							// storeCollider is not set on this path, unlike the battle path.
							base.Fsm.Event(this.sendEvent);
						}
					}
				}}
			}
		}
		public override void DoTriggerStay(Collider other)
		{
            if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
            {
                return;
            }

			if(trigger == TriggerType.OnTriggerStay)
			{
				if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
				{
					if(other.gameObject == gamemanager.Instance.localplayer.gameObject || other.gameObject == gamemanager.Instance.battlePlayer.gameObject)
					{
						this.StoreCollisionInfo(other);
						base.Fsm.Event(this.sendEvent);
					}
					if(other.gameObject.collider != null)
					{
						other.gameObject.collider.isTrigger = false;
					}
				}
				else
				{
					// Stay callbacks repeat while the player remains inside, so the event can be
					// sent on every physics step.
					if(other.gameObject == gamemanager.Instance.localplayer.gameObject)
					{
						this.StoreCollisionInfo(other);
						base.Fsm.Event(this.sendEvent);
					}
				}
			}
		}
		public override void DoTriggerExit(Collider other)
		{
            if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)
            {
                return;
            }

			if(trigger == TriggerType.OnTriggerExit)
			{
				if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
				{
					if(other.gameObject == gamemanager.Instance.localplayer.gameObject || other.gameObject == gamemanager.Instance.battlePlayer.gameObject)
					{
						this.StoreCollisionInfo(other);
						base.Fsm.Event(this.sendEvent);
					}
					if(other.gameObject.collider != null)
					{
						other.gameObject.collider.isTrigger = false;
					}
				}
				else
				{
					if(other.gameObject == gamemanager.Instance.localplayer.gameObject)
					{
						this.StoreCollisionInfo(other);
						base.Fsm.Event(this.sendEvent);
					}
				}
			}
		}
		/// <summary>
		/// The editor check is handed to PlayMaker's helper, which reports a missing physics setup
		/// on the owner.
		/// </summary>
		public override string ErrorCheck()
		{
			return ActionHelpers.CheckOwnerPhysicsSetup(base.Owner);
		}
	}
}
