/*
 * Shared base for the auto-play behaviours, providing enemy queries over ZoneMng and straight-line
 * movement along Unity NavMesh path corners. UpdatePath computes a path and starts its first leg.
 * Each Loop call to UpdateMove then interpolates the user from mStartPos toward mTargetPos over
 * mArriveTime seconds and moves on to the next corner when the leg ends. An mArriveTime of -1
 * marks that no leg is active, and mIsMove reports whether the last UpdateMove call moved the
 * user.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

class BaseAI
{
	protected Player			mUser;
	protected float				mCurMoveTime		= 0f;
	protected float				mArriveTime			= 0f;

	protected AutoPlay.AI_TYPE	mMyType				= AutoPlay.AI_TYPE.End;
	public AutoPlay.AI_TYPE		type					{get{return mMyType;}}

	protected Vector3			mStartPos			= Vector3.one;
	protected Vector3			mTargetPos			= Vector3.one;

	protected int				mCurPathIndex		= 0;			// mPath.corners 의 Index
	protected bool				mIsMove				= false;

	protected NavMeshPath		mPath				= new NavMeshPath();
	
	/// <summary>
	/// 다른 npc or user or monster 까지 더해서 리턴
	/// </summary>
	/// <returns></returns>
	protected List<Actor> GetOtherActor()
	{
		// Keeps only active actors on a team other than the user's with hp above 0.
		List<Actor> list	= BiSingleton<ZoneMng>.Instance.GetAllActor(false);
		List<Actor> retList = new List<Actor>();

		foreach (Actor pActor in list)
		{
			if (pActor.gameObject.activeInHierarchy == false)		continue;

			if(mUser.m_eTeam != pActor.GetComponent<Actor>().m_eTeam && pActor.GetComponent<Actor>().m_hp > 0)
				retList.Add(pActor.gameObject.GetComponent<Actor>());
		}

		return retList;
	}

	/// <summary>
	/// Returns null when ZoneMng has no monster list for the current zone. Otherwise it skips null
	/// objects, inactive or invisible monsters, the user's own team and dead monsters, and also
	/// NoTarget monsters unless includeNoTarget is true.
	/// </summary>
	public List<Actor> GetCurZoneMonster(bool includeNoTarget)
	{
		List<GameObject>	zoneObject	= BiSingleton<ZoneMng>.Instance.GetObjectList(BiSingleton<ZoneMng>.Instance.CurZoneID, eObjectType.Monster);
		if (zoneObject == null) return null;
		
		List<Actor>			retList		= new List<Actor>();

		for (int i = 0; i < zoneObject.Count; i++)
		{
			if (zoneObject[i] == null)										continue;

			Actor pMonster	= zoneObject[i].GetComponent<Actor>();

			if (pMonster.gameObject.activeInHierarchy == false)				continue;	
			if (pMonster.m_eTeam == mUser.m_eTeam)							continue;
            if (includeNoTarget == false && pMonster.IsActorState(E_ACTOR_STATE.NoTarget)) continue;
            if (pMonster.IsActorState(E_ACTOR_STATE.invisible)) continue;

			if (pMonster.m_hp > 0)	
				retList.Add(pMonster);
		}
		return retList;
	}

	public virtual void Init(Player user)
	{
		mUser				= user;
	}
	
	protected virtual void Reset()
	{
		// -1 tells UpdateMove there is no leg to follow, so the user stops on the next Loop.
		mArriveTime			= -1f;
		mIsMove				= false;
	}

	protected virtual void UpdatePath(Vector3 start, Vector3 target)
	{
		// Starting at -1 lets UpdatePathIndex step to corner 0. The mask 255 lets the path cross
		// NavMesh areas 0 through 7.
		mCurPathIndex		= -1;
		NavMesh.CalculatePath(start, target, 255 , mPath);
		UpdatePathIndex();
	}

	protected void UpdateMoveInfo(Vector3 start, Vector3 target)
	{
		mStartPos			= start;
		mTargetPos			= target;
		mCurMoveTime		= 0;

		float dist			= Vector3.Distance(new Vector3(mStartPos.x, 0, mStartPos.z), new Vector3(mTargetPos.x, 0, mTargetPos.z));
		// Uses horizontal distance over speed. For example, 6 units at m_speed 3 gives a 2 second
		// leg.
		mArriveTime			= dist / mUser.m_speed;
	}

	protected virtual float UpdateMove()
	{
		// Returns 1 while a leg is being followed and 0 once stopped.
		if(mArriveTime == -1f || float.IsNaN(mArriveTime))
		{
			mIsMove	= false;
			return 0f;
		}

		mIsMove		= true;
		// A zero-length leg, such as corner 0 (which is the path's own start), is skipped by
		// jumping to the next corner.
		if(mArriveTime == 0f) // NavMesh 정상 동작 안함 ㅠ_ㅜ 
		{
			UpdatePathIndex();
		}
		else
		{
			mCurMoveTime	+= Time.deltaTime;
			float rate		= mCurMoveTime / mArriveTime;
			if(rate > 1f) rate = 1f;
			// A NaN ratio marks the leg as zero-length, so the next call moves on to the following
			// corner.
			if(float.IsNaN(rate))
			{
				mArriveTime		= 0f;
				return 0f;
			}


			Vector3 pos = Vector3.Lerp(mStartPos, mTargetPos, Mathf.Clamp01 (rate));
			mUser.transform.LookAt(new Vector3(mTargetPos.x, mUser.transform.position.y, mTargetPos.z));
			// Only x and z are interpolated, and the user's height is kept.
			mUser.transform.position = new Vector3(pos.x , mUser.transform.position.y, pos.z);

			if (mUser.m_action == Actor.Action.Idle)
				mUser.SetAction(Actor.Action.Move);

			if(rate >= 1f)
			{
			  	UpdatePathIndex();
			}
		}
		
		return 1f;
	}
	
	protected virtual void UpdatePathIndex()
	{
		mCurPathIndex++;
		mArriveTime						= -1f;
		// Past the last corner, mArriveTime stays -1 and movement stops.
		if(mCurPathIndex >= mPath.corners.Length)	
			return;

		UpdateMoveInfo(mUser.transform.position, mPath.corners[mCurPathIndex]);
	}

	public virtual void Open()
	{
    }
	
	public virtual void Close()
	{
		// Switching away from an AI does not leave the walking action running.
		if(mUser.m_action == Actor.Action.Move)
			mUser.SetAction(Actor.Action.Idle);
	}
	
	public virtual void PrevLoop()
	{
    }

	public virtual void Loop()
	{
		UpdateMove();
	}
	
	public virtual void OnDrawGizmos()
	{
	}
}






/// <summary>
/// Patrols the current zone. mCurrentZone holds the user's start position followed by the zone's
/// waypoints in pathindex order, mCurWayIndex is the waypoint being walked to, and each waypoint is
/// reached through its own NavMesh path.
/// </summary>
class MoveAI : BaseAI
{
	int mCurWayIndex;
	Vector3		mLastPos			= Vector3.one;

	bool mIsForward = true;
	
	List<Vector3> mCurrentZone = new List<Vector3>();

	public MoveAI()
	{
	}

	public override void Init(Player user)
	{
		base.Init(user);

		mMyType				= AutoPlay.AI_TYPE.Move;
		mCurPathIndex		= 0;

		mLastPos			= mUser.transform.position;

		InitCurrentZone(true, 0);
	}

	public override void Open()
	{
		// Rejoins the route at the projected point on the nearest segment.
		Vector3 curTarget = GetNearPathIndex(ref mCurWayIndex);

		UpdatePath(mUser.transform.position, curTarget);

		base.Open();
	}

	public override void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		foreach (Vector3 v in mCurrentZone)
		{
			Gizmos.DrawCube(v, Vector3.one);
		}

		for (int i = 0; i < mCurrentZone.Count-1; i++)
		{
			Gizmos.DrawLine(mCurrentZone[i], mCurrentZone[i + 1]);
		}
	}

	public override void Close()
	{
		mLastPos			= mUser.transform.position;
		base.Close();
	}
	
	public void InitCurrentZone(bool isBegin, int zoneid)
	{
			// The first point is wherever the user stands, so the route begins there.
			mCurrentZone.Add(mUser.transform.position);

		List<ZonePath> curWay = new List<ZonePath>();
		for (int i = 0; i < BiSingleton<ZoneMng>.Instance.m_LstWay.Count; i++)
		{
			if(zoneid == BiSingleton<ZoneMng>.Instance.m_LstWay[i].zoneid)
			{
				curWay.Add(BiSingleton<ZoneMng>.Instance.m_LstWay[i]);
			}
		}

		curWay.Sort(
			delegate(ZonePath lhs, ZonePath rhs) {
				return lhs.pathindex.CompareTo(rhs.pathindex);
		}
		);

		for (int i = 0; i < curWay.Count; i++)
		{
			mCurrentZone.Add(curWay[i].position);
		}
	}

	/// <summary>
	/// 현재 위치에서 가장 가까운 라인 Index
	/// </summary>
	/// <returns></returns>
	Vector3 GetNearPathIndex(ref int index)
	{
		// Projects the user's flat position onto the line through each consecutive pair of points.
		// Example: for segment (0,0,0)-(10,0,0) and the user at (3,0,4), the cosine is 0.6 and the
		// length is 5*0.6 = 3, giving point (3,0,0) at distance 4. The projection is not clamped,
		// so it can lie beyond the segment ends. index receives the start of the best segment.
		Vector3 retV = Vector3.one;
		float bestDist = 10000;

		for (int i = 0; i < mCurrentZone.Count -1; i++)
		{
			// 라인의 시작과 끝 벡터
			Vector3 start	= mCurrentZone[i];
			Vector3 end		= mCurrentZone[i+1];
			Vector3 pos		= mUser.transform.position;

			start.y			= end.y = pos.y = 0;
			Vector3 V		= end - start;
			Vector3 V1		= pos - start;
			
			// 직교하는 투영벡터(DOT의 결과는 COS인 걸 잊지말자..)
			float mul		= Vector3.Dot(V.normalized, V1.normalized);
			float len		= V1.magnitude * mul;

			Vector3 result=	mCurrentZone[i] + V.normalized * len;		

			float tempdist	= Vector3.Distance(mUser.transform.position, result);
			if(tempdist < bestDist)
			{
				retV		= result;
				bestDist	= tempdist;
				index		= i;
			}
		}
		
		return retV;
	}

	public override void Loop()
	{
		// 가만히 서 있을 때만 애니메이션 재생시킴. 공격도 아니고 움직이는중도 아닙니다. ( if 문 조건에 공격같은거 들어가면 HIT 당하는 도중에 움직임)
		if (mIsMove == false && !mUser.animation.IsPlaying("idle01"))
		{
			mUser.SetAction(Actor.Action.Idle);
		}
		
		base.Loop();
	}

	ZonePath GetZonePath(int wayIndex)
	{
		foreach (ZonePath p in BiSingleton<ZoneMng>.Instance.m_LstWay)
		{
			// Searches the waypoints of all zones and returns the first with that pathindex, or
			// null.
			if(p.pathindex == wayIndex)
				return p;
		}

		return null;
	}


	/// <summary>
	/// Steps through the path corners. Once the path is exhausted, it advances mCurWayIndex and
	/// computes a path to that waypoint. Past the last waypoint, it leaves mArriveTime at -1 so the
	/// patrol stops.
	/// </summary>
	protected override void UpdatePathIndex()
	{
		int curIndex = 0;
		if (mIsForward == true)
			curIndex = mCurPathIndex++;
		else
			curIndex = mCurPathIndex--;

		if (mCurPathIndex >= mPath.corners.Length || mCurPathIndex < 0)
		{
			mCurWayIndex++;
			// 한 구간 돌파!
			if (mCurWayIndex >= mCurrentZone.Count)
			{
				mArriveTime				= -1f;

				return;
			}
			
			// UpdatePath calls this method again through the override, which starts the leg to
			// corner 0 of the new path.
			UpdatePath(mUser.transform.position, mCurrentZone[mCurWayIndex]);
		} 
		if (mCurPathIndex < mPath.corners.Length )
		{
			UpdateMoveInfo(mUser.transform.position, mPath.corners[mCurPathIndex]);
		}
	}

    /// <summary>
    /// Rebuilds the route for nextZoneid from the user's current position and heads for its nearest
    /// point.
    /// </summary>
    public void ClearZone(int nextZoneid)
    {
        Reset();
        mCurrentZone.Clear();
        InitCurrentZone(true, nextZoneid);
        Vector3 curTarget = GetNearPathIndex(ref mCurWayIndex);
        UpdatePath(mUser.transform.position, curTarget);
    }
}
