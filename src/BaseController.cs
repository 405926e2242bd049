/*
 * Base class for UI controllers, supplying shared helpers. It loads prefabs from Resources and
 * wires child objects' clicks to the overridable DoingClick. It also maps item grades to colors,
 * checks whether the played character lacks its job's weapon, and tests whether a point lies
 * inside a sprite's rectangle. The button helpers rename objects and store an index in
 * UIEventListenerSM.Count, so a subclass's DoingClick can dispatch on go.name and read which
 * instance was clicked.
 */
using UnityEngine;
using Net;
using System.Collections.Generic;

public class BaseController : TextureLoader
{
	protected bool m_bOnceUpdate = false;

	// Use this for initialization
	void Start()
	{
	}

	public enum OptionKeyValue
	{
		EffectSound = 0,
		BGMSound = 1,
	}

	public GameObject CreatOBJ(string path, GameObject parent)
	{
		GameObject TempOBJ = null;

		try
		{
			// If loading or instantiating throws, the exception is swallowed and null is returned;
			// a loaded asset that is not a GameObject also gives null through the as cast, so
			// callers must check the result.
			TempOBJ = Instantiate(Resources.Load(path)) as GameObject;
			if ((null != parent))
			{
				TempOBJ.transform.parent = parent.transform;
			}
		}
		catch (System.Exception)
		{
		}
		return TempOBJ;
	}

	public virtual void DoingClick(GameObject go)
	{
	}

	public void SetBtnOBJ(GameObject OBJ, string btnName, int EventCount)
	{
		OBJ.name = btnName;
		// The handler is added rather than replaced, so calling this twice on one object makes
		// DoingClick run twice per click.
		UIEventListenerSM.Get(OBJ).onClick += this.DoingClick;
		UIEventListenerSM.Get(OBJ).Count = EventCount;
	}

	public void SetChildBtn(GameObject Parant)
	{
		// Only direct children with a Collider get the handler; their names and Count are left as
		// they are, so DoingClick must tell them apart by their existing names.
		for (int i = 0; i < Parant.transform.GetChildCount(); i++)
		{
			GameObject TempOBJ = Parant.transform.GetChild(i).gameObject;
			if (null != TempOBJ.GetComponent<Collider>())
			{
				UIEventListenerSM.Get(TempOBJ.gameObject).onClick += this.DoingClick;
			}
		}
	}

	public void SetChildBtn(GameObject Parant, string BtnName)
	{
		for (int i = 0; i < Parant.transform.GetChildCount(); i++)
		{
			// Expects children named BtnName0, BtnName1 and so on up to childCount-1, and every
			// index must exist. Each is renamed to the bare prefix and its index goes in Count;
			// for example, Slot2 becomes Slot with Count 2.
			GameObject TempOBJ = Parant.transform.FindChild(BtnName + i).gameObject;
			TempOBJ.name = BtnName;
			UIEventListenerSM.Get(TempOBJ.gameObject).onClick += this.DoingClick;
			UIEventListenerSM.Get(TempOBJ.gameObject).Count = i;
		}
	}

	public List<GameObject> SetChildBtnList(GameObject Parant, string BtnName)
	{
		List<GameObject> ListPanel = new List<GameObject>();

		for (int i = 0; i < Parant.transform.childCount; i++)
		{
			// Same renaming as SetChildBtn with a prefix, but missing indices are skipped and the
			// found objects are returned. Only indices below childCount are probed.
			if (null != Parant.transform.FindChild(BtnName + i))
			{
				GameObject TempOBJ = Parant.transform.FindChild(BtnName + i).gameObject;
				TempOBJ.name = BtnName;
				UIEventListenerSM.Get(TempOBJ.gameObject).onClick += this.DoingClick;
				UIEventListenerSM.Get(TempOBJ.gameObject).Count = i;
				ListPanel.Add(TempOBJ);
			}
		}

		return ListPanel;
	}

	public List<GameObject> SetChildBtnList2(GameObject Parant, string BtnName)
	{
		List<GameObject> ListPanel = new List<GameObject>();

		for (int i = 0; i < Parant.transform.childCount; i++)
		{
			if (null != Parant.transform.FindChild(BtnName + i))
			{
				GameObject TempOBJ = Parant.transform.FindChild(BtnName + i).gameObject;
				// Unlike SetChildBtnList, this keeps the numbered name, so DoingClick can switch
				// on each button's own name.
				TempOBJ.name = BtnName + i;
				UIEventListenerSM.Get(TempOBJ.gameObject).onClick += this.DoingClick;
				UIEventListenerSM.Get(TempOBJ.gameObject).Count = i;
				ListPanel.Add(TempOBJ);
			}
		}

		return ListPanel;
	}

	public void ClearListOBJ(List<GameObject> ListPanel)
	{
		for (int i = 0; i < ListPanel.Count; i++)
		{
			// Each object is destroyed and the list is then emptied, so the caller's list can be
			// reused.
			Destroy(ListPanel[i].gameObject);
		}

		ListPanel.Clear();
	}

	public virtual void PopupReset()
	{ }

	public Color GradeCor(int grade)
	{
		Color returnColor = Color.white;
		// Grades 1 to 6 each map to a fixed color; any other grade, including 0, stays white.
		switch (grade)
		{
		case 1: returnColor = new Color(0.5803922f, 0.5803922f, 0.5803922f); break;
		case 2: returnColor = new Color(0.372549f, 0.7137255f, 0.1215686f); break;
		case 3: returnColor = new Color(0.1803922f, 0.6f, 0.9529412f); break;
		case 4: returnColor = new Color(0.9137255f, 0.7294118f, 0.172549f); break;
		case 5: returnColor = new Color(0.8117647f, 0.09411765f, 0.1803922f); break;
		case 6: returnColor = new Color(0.5803922f, 0.2666667f, 0.9411765f); break;
		}

		return returnColor;
	}

	public void CharacterTownOut()
	{
		PacketTownInitReq req = new PacketTownInitReq();
		req.TownZoneID = 100;
		req.x = 0;
		req.z = 0;
		Networker.Instance.mIOCPClient.send(req);
	}

	public static bool CheckNotHaveWeapon()
	{
		// Returns true unless the slot this job needs is filled. Job 1 needs both right and left
		// weapon codes nonzero, jobs 2 and 4 need the left one, and job 3 needs the right one. Any
		// other job returns true.
		bool value = true;

		if (NetDataManager.Instance.playCharacter.Job == 1)
		{
			if (NetDataManager.Instance.playCharacter.RightWeaponCode != 0 && NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
			{
				value = false;
			}
		}
		else if (NetDataManager.Instance.playCharacter.Job == 2)
		{
			if (NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
			{
				value = false;
			}
		}
		else if (NetDataManager.Instance.playCharacter.Job == 3)
		{
			if (NetDataManager.Instance.playCharacter.RightWeaponCode != 0)
			{
				value = false;
			}
		}
		else if (NetDataManager.Instance.playCharacter.Job == 4)
		{
			if (NetDataManager.Instance.playCharacter.LeftWeaponItemCode != 0)
			{
				value = false;
			}
		}


		return value;
	}

	public void GetJobName()
	{

	}

	// true - 드래그 된 것 / false - 드래그 된 것이 아님
	public static bool InOBJCheck(bool value, UISprite dragImage, UISprite targetArea)
	{
		// The incoming value is overwritten. World positions are compared, with the sprite's width
		// and height as extents centered on its transform position. The bounds are strict: an area
		// at x=100 with width 40 accepts x from 80 to 120, both ends excluded.
		value = false;
		// 드래그 되는 이미지 위치
		Vector3 dragLocalPosition = dragImage.transform.position;
		// 어소시에이션 영역의 위치 및 폭, 높이값 계산
		Vector3 arealocalpos = targetArea.transform.position;
		float areaToleranceX = (targetArea.width) / 2;
		float areaToleranceY = (targetArea.height) / 2;

		if (dragLocalPosition.x > arealocalpos.x - areaToleranceX && dragLocalPosition.x < arealocalpos.x + areaToleranceX &&
			dragLocalPosition.y > arealocalpos.y - areaToleranceY && dragLocalPosition.y < arealocalpos.y + areaToleranceY)
		{
			value = true;
		}

		// Side effect: the target area is shown only while the drag is inside it and hidden
		// otherwise.
		targetArea.gameObject.SetActive(value);

		return value;
	}

	public static bool InOBJCheck(Vector3 position, UISprite targetArea)
	{
		// Unlike the overload above, this compares against the area's local position and changes
		// no visibility, so position must be given in the area's parent space.
		Vector3 areaLocalPos = targetArea.transform.localPosition;

		float areaToleranceX = (targetArea.width) / 2;
		float areaToleranceY = (targetArea.height) / 2;

		if (position.x > areaLocalPos.x - areaToleranceX && position.x < areaLocalPos.x + areaToleranceX &&
		   position.y > areaLocalPos.y - areaToleranceY && position.y < areaLocalPos.y + areaToleranceY)
		{
			return true;
		}

		return false;

	}

	// Update is called once per frame
	void Update()
	{

	}
}

public class LabelDicount
{
	public UILabel labelObj;
	public System.DateTime endTitme;


	public LabelDicount(UILabel labelObj, System.DateTime endTitme)
	{
		this.labelObj = labelObj;
		this.endTitme = endTitme;

	}
}
