/*
 * Component on the player that switches among three AI behaviours. FixedUpdate picks Move, Att or
 * Navi from the zone state and the user's action, then calls PrevLoop. Update calls Loop unless
 * the game is not running, the pad is in use, the component is inactive, a wait is pending or the
 * Move AI is interrupted. mIsUserControl records that Loop was paused, so the AI can be reopened
 * when the pause ends.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using LitJson;


class AutoPlay : MonoBehaviour
{
	public const float	visibility	= 10.0f;

	public enum AI_TYPE
	{
		Move	= 0,
		Att		= 1,
		Navi	= 2,
		End
	}

	Player		mUser;
	BaseAI		mCurrentAI;

	bool		mIsWait				= false;
	bool		mIsUserControl		= false;
	
	/// <summary>
	/// Indexed by the integer value of AI_TYPE, and InitAI fills the slots in that order.
	/// </summary>
	public BaseAI[]	mAiList		= new BaseAI[3];

	bool		mIsActive			= true;
	public bool isActive
	{
		get {return mIsActive;	}
		set {mIsActive = value;}
	}

	void Start()
	{
		mUser = gameObject.GetComponent<Player>();
		InitAI();
		SetAI(AI_TYPE.Move);
		// Auto play stays paused for its first 3 seconds.
		Wait(3.0f);
	}

	void InitAI()
	{
		mAiList[0] = new MoveAI();
		mAiList[1] = new AttackAI();
		mAiList[2] = new NaviAI();

		for (int i = 0; i < (int)AI_TYPE.End;i++)
		{
			mAiList[i].Init(mUser);
		}
	}

	public void Wait(float time = 0)
	{
		// Restarting the coroutine by name replaces any running timer. A time of 0 becomes 100
		// seconds inside WaitAI.
		StopCoroutine("WaitAI");
		StartCoroutine("WaitAI", time);
	}

   IEnumerator WaitAI(float time)
	{
		mIsWait		= true;
		if(time == 0)
			time	= 100;
		yield return new WaitForSeconds(time);
		mIsWait		= false;
	}

	void SetAI(AI_TYPE type)
	{
		BaseAI pAI		= null;
		for (int i = 0; i < (int)AI_TYPE.End; i++)
		{
			if (i == (int)type)
			{
				pAI		= mAiList[i];
				break;
			}
		}

		// Selecting the AI that is already running does nothing, so Open is not called twice.
		if (pAI == mCurrentAI)
			return;
		
		if(mCurrentAI != null)
			mCurrentAI.Close();

		mCurrentAI				= pAI;
		mCurrentAI.Open();
	}

	void FixedUpdate()
	{
		if(mIsActive == false)	return;

		AI_TYPE		nextAI		= CheckAI();

		if(mCurrentAI != null && mCurrentAI.type != nextAI)
			SetAI(nextAI);

		if(mCurrentAI != null)
			mCurrentAI.PrevLoop();
	}

	AI_TYPE CheckAI()
	{
        // 특정 상황은 바로 공격
        bool isAddForceAttack = false;
        // While the user is doing anything other than Move or Idle, such as attacking or being
        // hit, the zone checks are skipped and Att or Navi is chosen.
        if (mUser.m_action != Actor.Action.Move && mUser.m_action != Actor.Action.Idle)
        {
            isAddForceAttack = true;
        }

        // Only the Move AI leaves NoTarget monsters out of the count.
        List<Actor> actorList         = mCurrentAI.GetCurZoneMonster(mCurrentAI.type == AI_TYPE.Move ? false : true);                 // Move AI 일때는 NoTarget 은 제외함.
        Zone        myZone            = BiSingleton<ZoneMng>.Instance.GetZone(BiSingleton<ZoneMng>.Instance.CurZoneID);

        if (myZone != null)
        {
            if (isAddForceAttack == false && myZone.m_Open == false)        
                return AI_TYPE.Move;
        
            if(isAddForceAttack == false && myZone.m_Open == true)    
            {
                if(actorList == null || actorList.Count == 0)       // 스폰후 몬스터가 한마리도 없을때
                    return AI_TYPE.Move;
            }
        }
        else
        {
            if (isAddForceAttack == false)
            {
                if (actorList == null || actorList.Count == 0)
                    return AI_TYPE.Move;
            }
        }

        // A dead user gets NaviAI; otherwise AttackAI is used.
        return mUser.IsActorState(E_ACTOR_STATE.Death) ? AI_TYPE.Navi : AI_TYPE.Att;
	}

	void Update()
	{
		if (DungeonManager.m_eGameState != E_GAME_STATE.Ing)			return;

        bool isForceMove = false;
        if (mCurrentAI.type == AI_TYPE.Move && mUser.m_action != Actor.Action.Idle && mUser.m_action != Actor.Action.Move)
        {
            isForceMove = true;
        }

		if (IsUserControl() || mIsActive == false || mIsWait == true || isForceMove == true)
		{
			// Close runs only on the first frame of a pause that the pad did not cause.
			if (mIsUserControl == false && IsUserControl() == false)
				mCurrentAI.Close();
			
			mIsUserControl	= true;
			return;
		}
	
		if(mIsUserControl == true)
			mCurrentAI.Open();

		mIsUserControl		= false;

		if (mCurrentAI != null)
			mCurrentAI.Loop();
	}

	public static bool IsUserControl()
	{
		if (gamemanager.Instance.padaxis != Vector2.zero)	return true;

		return	false;
	}

	void OnDrawGizmos()
	{
		if (mAiList[(int)AI_TYPE.Move] != null)	
			mAiList[(int)AI_TYPE.Move].OnDrawGizmos();
	}
}
