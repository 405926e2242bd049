/*
 * Wraps a legacy Animation component found on this object or its children. _animData keeps a speed
 * and wrap mode per clip, and _currentAnimation records the clip last started. Play applies the
 * stored settings before it starts a clip, then hands the live AnimationState to the
 * AnimationEvent component added in Awake, which fires the clip's timed events. Stop and both
 * Pause methods keep that component in step. Load passes the object's name, minus any "(Clone)"
 * suffix, as the character whose event file is read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationControler : MonoBehaviour {
	
	private AnimationEvent _animationEvent = null;
	private Animation _animation = null;
	/// <summary>
	/// Holds one entry per AnimationState found in Awake; SetInfo and Play ignore any name not
	/// present here.
	/// </summary>
	private Dictionary<string, AnimationInfo>	_animData = new Dictionary<string, AnimationInfo>();
	private string _currentAnimation = string.Empty;
	[HideInInspector]
	public bool	isEditor = false;
	public bool isPlaying
	{
		get
		{
			return _animation.isPlaying;
		}
	}

	void Awake()
	{
        this.hideFlags = HideFlags.HideInInspector;

        _animationEvent = gameObject.AddComponent<AnimationEvent>();

		_animation = gameObject.GetComponentInChildren<Animation>();
		_animation.cullingType = AnimationCullingType.AlwaysAnimate;

		foreach (AnimationState state in _animation)
		{
			if (_animData.ContainsKey(state.name))
				continue;

			AnimationInfo info = new AnimationInfo(state);
			_animData.Add(state.name, info);
		}

		if(_animation == null)
		{
			this.enabled = false;
		}
	}

	public void Load()
	{
		if (_animationEvent == null)
		{
			_animationEvent = gameObject.AddComponent<AnimationEvent>();
		}
		
		_animationEvent._characterName = gameObject.name.Replace("(Clone)", string.Empty);
		_animationEvent.Load();
	}

	public AnimationEvent animEvent
	{
		get
		{
			return _animationEvent;
		}
	}

	/// <summary>
	/// All three SetInfo overloads store the value for later Play calls. They push it to the live
	/// state only when that clip is the current one.
	/// </summary>
	public void SetInfo(string aniname, float speed, WrapMode mode)
	{
		AnimationInfo info = null;
		if (!_animData.TryGetValue(aniname, out info))
			return;

		info.speed = speed;
		info.mode = mode;

		if (_currentAnimation == aniname)
		{
			_animation[aniname].speed = speed;
			_animation[aniname].wrapMode = mode;
		}
	}

	public void SetInfo(string aniname, float speed)
	{
		AnimationInfo info = null;
		if (!_animData.TryGetValue(aniname, out info))
			return;

		info.speed = speed;

		if (_currentAnimation == aniname)
		{
			_animation[aniname].speed = speed;
		}
	}

	public void SetInfo(string aniname, WrapMode mode)
	{
		AnimationInfo info = null;
		if (!_animData.TryGetValue(aniname, out info))
			return;

		info.mode = mode;

		if (_currentAnimation == aniname)
		{
			_animation[aniname].wrapMode = mode;
		}
	}

	public void Play(string aniname, float blend, WrapMode mode)
	{
		AnimationInfo info = null;
		if (!_animData.TryGetValue(aniname, out info))
			return;

		info.mode = mode;
		Play(aniname, blend);
	}

	public void Play(string aniname, float blend)
	{
		// Asking for the clip that is already current does nothing, so it does not restart; call
		// Stop first to replay it.
		if (aniname == _currentAnimation)
			return;
		
		if(!_animation.GetClip(aniname))
			return;
		
		// Stop runs before the info lookup. A clip that exists but has no stored info therefore
		// leaves the object stopped, with nothing playing.
		Stop();
		
		AnimationInfo info = null;
		if (!_animData.TryGetValue(aniname, out info))
			return;
		
		_animation[aniname].speed = info.speed;
		_animation[aniname].wrapMode = info.mode;
		
		// A nonzero blend cross-fades over that many seconds; zero switches at once.
		if (blend != 0)
			_animation.CrossFade(aniname, blend);
		else
			_animation.Play(aniname);
		
		_currentAnimation = aniname;
		
		_animationEvent.Play(_animation[aniname], _animation[aniname].wrapMode);
	}

	public void Play(string aniname)
	{
		if (aniname == "run01" && _animation.GetClip("run01") == null)
			aniname = "walk01";

		Play(aniname, 0.0f);
	}

	// time 만큼 Pause가 지원된다.
	public void Pause(float time)
	{
		// Speed drops to zero at once. After time seconds the coroutine restores the stored speed,
		// or 1 if the clip has no entry. A Stop or a new Play before then cancels the restore
		// through StopAllCoroutines.
		_animation[_currentAnimation].speed = 0.0f;
		StartCoroutine(AnimationPause(time));
	}

	IEnumerator AnimationPause(float time)
	{
		yield return new WaitForSeconds(time);
		AnimationInfo animinfo = null;
		if (!_animData.TryGetValue(_currentAnimation, out animinfo))
		{
			_animation[_currentAnimation].speed = 1.0f;
		}
		else
		{
			_animation[_currentAnimation].speed = animinfo.speed;
		}
	}

	public bool IsPlaying(string aniName)
	{
		if (!_animation.GetClip(_currentAnimation))
			return false;

		return (_animation.IsPlaying(aniName));
	}

	public bool IsPlaying()
	{
		if (string.IsNullOrEmpty(_currentAnimation))
			return false;

		if (!_animation.GetClip(_currentAnimation))
			return false;

		return (_animation.IsPlaying(_currentAnimation));
	}

	public void Stop()
	{
		_currentAnimation = string.Empty;

		this.StopAllCoroutines();
		_animation.Stop();
		_animationEvent.Stop();
	}

	public float GetAnimationLength(string aniName)
	{
		if (!_animation.GetClip(aniName))
			return 0.0f;

		return _animation[aniName].length;
	}

	public void AnimationUpdate(float anitime)
	{
		if (!IsPlaying())
			return;

		_animation[_currentAnimation].time = anitime;
	}

	public void AnimationUpdate_Fix(float anitime)
	{
		if (!IsPlaying())
			return;

		// Takes a fraction of the clip rather than seconds: with a length of 2 s, 0.25 sets time
		// to 0.5 s.
		_animation[_currentAnimation].time = _animation[_currentAnimation].length * anitime;
	}

	public float GetCurrentAnimationNomalTime()
	{
		if (!IsPlaying())
			return 0.0f;

		return _animation[_currentAnimation].normalizedTime;
	}

	public float GetCurrentAnimationTime()
	{
		float anitime = 0.0f;
		if (!string.IsNullOrEmpty(_currentAnimation))
		{
			anitime = _animation[_currentAnimation].time;
			// Legacy state time keeps growing past the clip length. Example with length 2 s and
			// normalized time 2.5: a looping clip reports 0.5 × 2 = 1 s, and any other clip clamps
			// to 2 s. When IsPlaying is false the normalized time is 0, so the result is 0.
			if (anitime > _animation[_currentAnimation].length)
			{
				float normaliTime = GetCurrentAnimationNomalTime();
				if (normaliTime > 1.0f && _animation[_currentAnimation].wrapMode == WrapMode.Loop)
					normaliTime -= (int)normaliTime;
				else if (normaliTime > 1.0f && _animation[_currentAnimation].wrapMode != WrapMode.Loop)
					normaliTime = 1.0f;

				anitime = _animation[_currentAnimation].length * normaliTime;
			}
		}

		return anitime;
	}

	public void Pause(bool flag)
	{
		if (!IsPlaying())
			return;
		
		AnimationInfo info = null;
		if (!_animData.TryGetValue(_currentAnimation, out info))
			return;
		
		// Pausing sets speed to zero with ClampForever and stops event firing. Resuming restores
		// the stored speed and mode, and events are recomputed from the current state time.
		float speed = flag ? 0.0f : info.speed;
		WrapMode mode = flag ? WrapMode.ClampForever : info.mode;
		
		_animation[_currentAnimation].wrapMode = mode;
		_animation[_currentAnimation].speed = speed;
		
		if (flag)
		{
			_animationEvent.Stop();
		}
		else
		{
			_animationEvent.Play(_animation[_currentAnimation], mode);
		}
	}
}
