/*
 * Chases the nearest targetable monster of the current zone without attacking; AutoPlay selects it
 * while the user is in the Death state. Loop re-targets every frame and recomputes the NavMesh
 * path when the target has moved more than 1 unit from where the last path aimed, then base.Loop
 * follows the path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

class NaviAI : BaseAI
{
	Actor		mMoveTarget;
	Vector3		mMovePos;

	public NaviAI()
	{
	}

	public override void Init(Player user)
	{
		mMyType			= AutoPlay.AI_TYPE.Navi;
		base.Init(user);
	}

	public override void Open()
	{
		Reset();

		base.Open();
	}

	protected override void Reset()
	{
		mMoveTarget		= null;
		mMovePos		= Vector3.zero;	

		base.Reset();
	}

	public override void Loop()
	{
		bool isAttackEnable = false;
		Actor targetActor	= (isAttackEnable == true) ? null : IsMoveActor();
		
		//길 갱신
		if (mMoveTarget == null || mMoveTarget != targetActor)
		{
			if (isAttackEnable == false && targetActor != null)
			{
				// 타겟이 바뀌었다면 타겟 방향으로 이동
				mMoveTarget		= targetActor;
				// Zeroing mMovePos makes the next check compute a fresh path, unless the new
				// target stands within 1 unit of the world origin.
				mMovePos		= Vector3.zero;
			}
		}
		
		float fResetUpdatePathDist = 1f;
		//적의 위치가 바뀌었을 경우 길 정보 갱신.
		if (isAttackEnable == false && mMoveTarget != null && Vector3.Distance(mMovePos, mMoveTarget.transform.position) > fResetUpdatePathDist)
		{
			mMovePos		= mMoveTarget.transform.position;
			UpdatePath(mUser.transform.position, mMovePos);
		}
		
		base.Loop();
	}

	Actor IsMoveActor()
	{
		List<Actor>	pList		= GetCurZoneMonster(false);          // 주변의 모든 Actor를 가지고 온다.
		if (pList == null)
			return null;
		List<Actor> closeList		= new List<Actor>();
		for (int i = 0; i < pList.Count; i++)
		{
			closeList.Add(pList[i]);
		}
		if (closeList.Count == 0)				// 주변에 Actor가 없다면 패스
			return null;

		closeList.Sort(delegate(Actor lhs, Actor rhs) {
			return Vector3.Distance(mUser.transform.position, lhs.transform.position).CompareTo(Vector3.Distance(mUser.transform.position, rhs.transform.position));
		}); 

		return closeList[0];
	}
}
