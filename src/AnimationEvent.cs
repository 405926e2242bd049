/*
 * Holds timed events for one character's animations, reads and writes them as XML, and fires them
 * while a clip plays. Parsing fills _animEventData keyed by animation name, and also records
 * onEffect bones and paths in an added EffectChild; Recoding writes the same layout back. Play
 * receives a live AnimationState from the animation controller and starts UpdateEvent. UpdateEvent
 * compares each event's time in seconds with the state time every frame and passes due events to
 * ActiveEvent, which spawns an effect and then plays a sound or sends a Unity message built from
 * the param string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Describes one timed event: its time in seconds into the clip, the bone it attaches to, the
/// effect path, and a param that ActiveEvent reads as type:value.
/// </summary>
public class AnimationEventData : System.ICloneable
{
    public bool isLink = false;
    public float time = 0.0f;
    public string boneName = string.Empty;
    public string eventName = string.Empty;
    public string eventDataPath = string.Empty;
    public string param = string.Empty;

    public AnimationEventData(string _boneName, string _eventName, string _eventDataPath, string _param, bool _isLink, float _time)
    {
        boneName        = _boneName;
        eventName       = _eventName;
        eventDataPath   = _eventDataPath;
        param           = _param;
        isLink          = _isLink;
        time            = _time;
    }

    public AnimationEventData()
    {
        boneName        = string.Empty;
        eventName       = string.Empty;
        eventDataPath   = string.Empty;
        param           = string.Empty;
        isLink          = false;
        time            = 0f;
    }

    object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Copies every field into a new instance, so changing time on the copy leaves the source
    /// unchanged.
    /// </summary>
    public AnimationEventData Clone()
    {
        return new AnimationEventData() { boneName = boneName, eventDataPath = eventDataPath, eventName = eventName, param = param, time = time, isLink = isLink };
    }
}

[ExecuteInEditMode]
public class AnimationEvent : BiXml
{
    /// <summary>
    /// When set, linked effects keep the prefab's local position, rotation and scale after they are
    /// parented to the bone.
    /// </summary>
    public bool isTesting = false;
	public Dictionary<string, List<AnimationEventData>> _animEventData = new Dictionary<string, List<AnimationEventData>>();
	public string	_characterName = string.Empty;
	
	/// <summary>
	/// Flattens every animation's list into one new list; the entries are the same objects stored
	/// in _animEventData.
	/// </summary>
	public List<AnimationEventData> GetAnimationEventData()
	{
		List<string> keyList = new List<string>(_animEventData.Keys);
		List<AnimationEventData> datalist = new List<AnimationEventData>();
		for (int i = 0; i < keyList.Count; i++)
		{
			datalist.AddRange(_animEventData[keyList[i]]);
		}

		return datalist;
	}

	public List<AnimationEventData> GetAnimationEventData(string aniName)
	{
		List<AnimationEventData> data = null;
		if (_animEventData.TryGetValue(aniName, out data))
		{
			return data;
		}

		return null;
	}

	public AnimationEventData GetAnimationEventData(string aniName, string eventName)
	{
		List<AnimationEventData> data = GetAnimationEventData(aniName);
		for (int i = 0; i < data.Count; i++)
		{
			if (data[i].eventName == eventName)
			{
				return data[i];
			}
		}

		return null;
	}

	void Awake()
	{
        this.hideFlags = HideFlags.HideInInspector;
	}

	/// <summary>
	/// Uses the character name as the file name; Load and Save later replace it with a path under
	/// AnimationEvent/.
	/// </summary>
	protected override void Init()
	{
		_fileName = _characterName;
		base.Init ();
	}

    static Dictionary<string, int> pp = null;
    static Dictionary<string, int> pq = null;

	/// <summary>
	/// Expects a root element whose children are nodes with a name attribute, each holding event
	/// nodes with name, time, path, bone, isLink and param attributes.
	/// </summary>
	protected override void Parsing(XmlDocument xmlDoc)
	{
		if (xmlDoc == null)
		{
			return;
		}

		XmlElement element = xmlDoc.DocumentElement;
		XmlNodeList aniNodeList = element.ChildNodes;

        EffectChild effectchild = base.gameObject.AddComponent<EffectChild>();

        // Both arrays have 100 slots, indexed by the number after the last colon in an onEffect
        // param, so that number must be 0 to 99. Example: the param fx:3 fills slot 3.
        effectchild.effectposition = new Transform[100];
        effectchild.effects = new string[100];

		for (int i = 0; i < aniNodeList.Count; i++)
		{
			XmlNode node = aniNodeList[i];
            string aniname = node.Attributes["name"].Value;
			List<AnimationEventData> datalist = new List<AnimationEventData>();
			for (int j = 0; j < node.ChildNodes.Count; j++)
			{
				XmlNode eventNode = node.ChildNodes[j];
				string _eventName			   = GetAttributeValue(eventNode, "name");
				string _time				   = GetAttributeValue(eventNode, "time");
				string _path				   = GetAttributeValue(eventNode, "path");
				string _boneName			   = GetAttributeValue(eventNode, "bone");
				string _isLink				   = GetAttributeValue(eventNode, "isLink");
				string _param				   = GetAttributeValue(eventNode, "param");

				AnimationEventData data = new AnimationEventData();
				data.eventName = _eventName;
				data.time = System.Convert.ToSingle(_time);
				data.eventDataPath = _path;
				data.boneName = _boneName;

				// A missing or unreadable isLink attribute becomes false.
				if (!bool.TryParse(_isLink, out data.isLink))
					data.isLink = false;

                if (data.eventName == "onEffect" || data.eventName == "onEffectChild")
                {
                    string[] effectsplits  = _param.Split(':');

                    int effectnum = int .Parse(effectsplits[effectsplits.Length - 1]);

                    effectchild.effectposition[effectnum] = BiUtil .FindChild (transform , _boneName );

                    effectchild.effects[effectnum] = _path;
                }

				data.param = _param;

				datalist.Add(data);
			}

			// When an animation name repeats, the first list read is kept and later ones are
			// dropped.
			if (!_animEventData.ContainsKey(aniname))
			{
				_animEventData.Add(aniname, datalist);
			}
		}
	}

	protected override void Recoding(XmlDocument xmlDoc)
	{
		// The BuildInfo root records the save time and device name. Parsing reads only its
		// children.
		XmlElement element = xmlDoc.CreateElement("BuildInfo");
		element.SetAttribute("Time", System.DateTime.Now.ToString());
		element.SetAttribute("Pc", SystemInfo.deviceName);
		xmlDoc.AppendChild(element);

		foreach (KeyValuePair<string, List<AnimationEventData>> animEvent in _animEventData)
		{
			XmlNode aniNode = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, "Animation", string.Empty);
			System.Xml.XmlAttribute agrOnAttr = xmlDoc.CreateAttribute("name");
			agrOnAttr.Value = animEvent.Key;
			aniNode.Attributes.Append(agrOnAttr);


			element.AppendChild(aniNode);
			for (int i = 0; i < animEvent.Value.Count; i++)
			{
				XmlNode eventNode = xmlDoc.CreateNode(System.Xml.XmlNodeType.Element, "Event", string.Empty);
				System.Xml.XmlAttribute eventName	 = xmlDoc.CreateAttribute("name");
				System.Xml.XmlAttribute eventTime	 = xmlDoc.CreateAttribute("time");
				System.Xml.XmlAttribute eventPath	 = xmlDoc.CreateAttribute("path");
				System.Xml.XmlAttribute eventBone	 = xmlDoc.CreateAttribute("bone");
				System.Xml.XmlAttribute eventIsLink  = xmlDoc.CreateAttribute("isLink");
				System.Xml.XmlAttribute eventParam   = xmlDoc.CreateAttribute("param");

				eventName.Value		= animEvent.Value[i].eventName;
				// time is written in the current culture's number format, and Parsing reads it
				// back with Convert.ToSingle, which also follows the current culture.
				eventTime.Value		= animEvent.Value[i].time.ToString();
				eventPath.Value		= animEvent.Value[i].eventDataPath;
				eventBone.Value		= animEvent.Value[i].boneName;
				eventIsLink.Value	= animEvent.Value[i].isLink.ToString();
				eventParam.Value    = animEvent.Value[i].param;

				eventNode.Attributes.Append(eventName);
				eventNode.Attributes.Append(eventTime);
				eventNode.Attributes.Append(eventPath);
				eventNode.Attributes.Append(eventBone);
				eventNode.Attributes.Append(eventIsLink);
				eventNode.Attributes.Append(eventParam);

				aniNode.AppendChild(eventNode);
			}
		}

		base.Recoding(xmlDoc);
	}

	/// <summary>
	/// Reads the asset from Resources at Data/Table/AnimationEvent/&lt;character name&gt;. If there
	/// is none, the method returns and the existing event data stays as it is.
	/// </summary>
	public void Load()
	{
		_fileName = "AnimationEvent/" + _characterName;
        //Resources
        TextAsset textasset = Resources.Load("Data/Table/" + _fileName) as TextAsset;
        if (textasset == null)
            return;
        
        LoadXML(textasset.bytes);
    }

	public void Save()
	{
		_fileName = "AnimationEvent/" + _characterName;
		SaveXML();
	}

	/// <summary>
	/// Returns before StopAllCoroutines when the state has no event list, so events from an earlier
	/// call keep running unless Stop was called.
	/// </summary>
	public void Play(AnimationState animState, WrapMode mode)
	{
		List<AnimationEventData> eventDataList = null;
		if (!_animEventData.TryGetValue(animState.name, out eventDataList))
			return;
		
        // Events are matched against time in seconds here and in UpdateEvent. On a looping clip,
        // an event already passed is pushed one cycle ahead by adding the clip length; on any
        // other clip it is dropped.
        List<AnimationEventData> activeEventDataList = ListExtensions.Clone(eventDataList);

		// 이미지 지난 이벤트들은 사전 지원해준다.
		List<AnimationEventData> skipEvnetDataList = new List<AnimationEventData>();
		// Example on a 2 s looping clip resumed at 1.5 s: an event at 0.5 s moves to 2.5 s.
		// Without looping, that event is removed.
		for (int i = 0; i < activeEventDataList.Count; i++)
		{
			if (activeEventDataList[i].time < animState.time)
			{
				if (mode == WrapMode.Loop)
					activeEventDataList[i].time += animState.length;
				else
					skipEvnetDataList.Add(activeEventDataList[i]);
			}
		}
		
		for (int i = 0; i < skipEvnetDataList.Count; i++)
		{
			activeEventDataList.Remove(skipEvnetDataList[i]);
		}

		StopAllCoroutines();
		StartCoroutine(UpdateEvent(animState, (mode == WrapMode.Loop) ? true : false, activeEventDataList));
	}

	public void Stop()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Never exits on its own; only StopAllCoroutines ends it. Legacy state time keeps rising
	/// across loops, so on a 2 s loop an event at 0.5 s fires at 0.5, 2.5, 4.5 s and so on.
	/// </summary>
	IEnumerator UpdateEvent(AnimationState animState, bool isLoop, List<AnimationEventData> eventList)
	{
		// Time이 후보다 늦다면?
		while (true)
		{
			List<AnimationEventData> delList = new List<AnimationEventData>();

			for (int i = 0; i < eventList.Count; i++)
			{
			    if (eventList[i].time <= animState.time)
			    {
					ActiveEvent(eventList[i]);
					if (!isLoop)
					{
						// 애니메이션이 종료될때에는 AnimationEvent를 unregister 한다.
						delList.Add(eventList[i]);
					}
					else
					{
						// 그게 아닌 반복 실행되는 애니메이션 이라면 Time을 length 만큼을 추가해준다.
						eventList[i].time += animState.length;
					}
			    }
			}

			for (int i = 0; i < delList.Count; i++)
			{
				eventList.Remove(delList[i]);
			}

			yield return null;
		}
	}

	/// <summary>
	/// Spawns the effect whether or not the event has a name, then dispatches on the name.
	/// </summary>
	void ActiveEvent(AnimationEventData data)
	{
		Transform bone = BiUtil.FindChild(transform, data.boneName);
		GameObject prefab = BiSingleton<EffectMgr>.Instance.GetEffect(data.eventDataPath, false);
		if (prefab != null)
		{
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			// Without a bone, the effect appears at the world origin with no rotation.
			if (bone != null)
			{
				pos = bone.position;
				rot = bone.rotation;
			}
			GameObject go = Instantiate(prefab, pos, rot) as GameObject;
			if (data.isLink)
			{
				go.transform.parent = bone;
				if (isTesting)
				{
					go.transform.localPosition = prefab.transform.localPosition;
					go.transform.localRotation = prefab.transform.localRotation;
					go.transform.localScale = prefab.transform.localScale;
				}
			}


			EffectShooter shooter = go.AddComponent<EffectShooter>();
			// The spawned effect's EffectShooter gets this character's game object as goShotter.
			shooter.goShotter = base.gameObject;

			// 던전에서 불릴때...
			go.layer = LayerMask.NameToLayer("GoInDungeon");
		}

		if (!string.IsNullOrEmpty(data.eventName))
		{
            if (data.eventName == "onEffect" || data.eventName == "onEffectChild")
            {
                return;
            }

			// Splits the param on colons. The first part is the type only when there are two or
			// more parts, and the rest is rejoined with colons. Example: string:a:b sends a:b,
			// float:0.5 sends 0.5f, and a param with no colon sends no argument.
			string[] param = data.param.Split(':');
			string type = string.Empty;
			if (param.Length <= 1)
				type = "default";
			else
				type = param[0];

			string paramValue = string.Empty;
			for (int i = 1; i < param.Length; i++)
			{
				paramValue += param[i];
				if (i != param.Length - 1)
					paramValue += ":";
			}

            // onPlaySound uses only the value part, so its param needs some prefix before a colon,
            // as in x:101,102; the prefix is ignored.
            if (data.eventName == "onPlaySound")
            {
                OnPlaySound(paramValue);
            }
            else
            {
                // int and float values go through int.Parse and float.Parse and throw on text that
                // does not parse. DontRequireReceiver lets a message with no handler pass
                // silently.
                switch (type.ToLower())
                {
                    case "int":
                        SendMessage(data.eventName, int.Parse(paramValue), SendMessageOptions.DontRequireReceiver);
                        break;
                    case "float":
                        SendMessage(data.eventName, float.Parse(paramValue), SendMessageOptions.DontRequireReceiver);
                        break;
                    case "string":
                        SendMessage(data.eventName, paramValue, SendMessageOptions.DontRequireReceiver);
                        break;
                    default:
                        SendMessage(data.eventName, SendMessageOptions.DontRequireReceiver);
                        break;
                }
            }
		}
	}

	void OnPlaySound(string soundid)
	{
		// Takes comma-separated sound ids and plays one at random, so at least one non-empty id is
		// required. Random.Range with int bounds excludes the upper bound, which gives every index
		// a chance.
		string[] splits = soundid.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        int sndid = 0;
        if(splits.Length > 1)
        {
            sndid = int.Parse(splits[Random.Range(0, splits.Length)]);
        }
        else
        {
            sndid = int.Parse(splits[0]);
        }
		BiSingleton<SoundManager>.Instance.Play(sndid, gameObject);
	}

	public int GetAnimEventCount(string animationName)
	{
		List<AnimationEventData> animationEvents = new List<AnimationEventData>();
		// TryGetValue replaces the list with null when the name is missing, which is why the null
		// check follows.
		_animEventData.TryGetValue(animationName, out animationEvents);

		return animationEvents != null ? animationEvents.Count : 0;
	}

	public void ClearAnimEvent(string animationName)
	{
		// Empties the stored list but keeps the key, so the animation remains with zero events.
		List<AnimationEventData> animationEvents = new List<AnimationEventData>();
		if (_animEventData.TryGetValue(animationName, out animationEvents))
		{
			animationEvents.Clear();			
		}
	}

	public void AddAnimEvent(string animationName, AnimationEventData data)
	{
		List<AnimationEventData> datas = null;
		if (!_animEventData.TryGetValue(animationName, out datas))
		{
			datas = new List<AnimationEventData>();
			_animEventData.Add(animationName, datas);
		}

		datas.Add(data);		
	}

    /// <summary>
    /// Builds Unity's own event objects using the same type:value rule as ActiveEvent. A param
    /// without a type sets no parameter, and onEffect events are converted like any other.
    /// </summary>
    public List<UnityEngine.AnimationEvent> Convert_AnimationEvent(string animationName)
    {
        List<UnityEngine.AnimationEvent> result = new List<UnityEngine.AnimationEvent>();

        List<AnimationEventData> animationEvents = null;

        if (_animEventData.TryGetValue(animationName, out animationEvents))
        {
            foreach(AnimationEventData data in animationEvents)
            {
                UnityEngine.AnimationEvent unityevent = new UnityEngine.AnimationEvent();

                unityevent.functionName = data.eventName;

                string[] param = data.param.Split(':');
                string type = string.Empty;
                if (param.Length <= 1)
                    type = "default";
                else
                    type = param[0];

                string paramValue = string.Empty;
                for (int i = 1; i < param.Length; i++)
                {
                    paramValue += param[i];
                    if (i != param.Length - 1)
                        paramValue += ":";
                }

                switch (type.ToLower())
                {
                    case "int":
                        unityevent.intParameter = int.Parse(paramValue);
                        break;
                    case "float":
                        unityevent.floatParameter = float.Parse(paramValue);
                        break;
                    case "string":
                        unityevent.stringParameter = paramValue;
                        break;
                }

                unityevent.time = data.time;

                result.Add(unityevent);
            }
        }

        return result;
    }

    /// <summary>
    /// Acts only when the name already exists, and stores the given list itself in place of the old
    /// one. A new name is not added.
    /// </summary>
    public void ReplaceAnimEvent(string animationName, List<AnimationEventData> _eventDatas)
    {
        List<AnimationEventData> datas = null;
        if (_animEventData.TryGetValue(animationName, out datas))
        {
            _animEventData.Remove(animationName);
            datas = new List<AnimationEventData>();
            _animEventData.Add(animationName, _eventDatas);
        }
    }
}
