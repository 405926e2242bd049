/*
 * Lets the player choose how many of one inventory item to sell, from 1 up to the stack's Count,
 * with a slider or step buttons, and passes the chosen count to the onSaleDoing callback.
 * ResetItem loads the item and starts at the full stack. Update reads the slider every frame, so
 * the slider holds the count and the buttons change the count by moving the slider.
 */
using UnityEngine;

public class SalePopupUI : UIContainer
{
	private UISlider slider;
	private Net.InventoryItem selectitem;

	private float nowCount = 0;
	private float maxCount = 0;
	public onClickSale onSaleDoing;

	public delegate void onClickSale(short count);

	public SalePopupUI()
		: base()
	{
	}

	public override void Init()
	{
		BtnSet();
	}

	public override void OnTranslation()
	{
		gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/OK/Label", 100032);
	}

	private void BtnSet()
    {
		GameObject btnpanel = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(btnpanel);
		 slider = transform.FindChild("BtnPanel/Slider").GetComponent<UISlider>();

    }
	public void SliderChage()
	{
		// Maps the slider's 0..1 onto 1..maxCount and truncates; with 10 items, 0.5 gives 4.5 + 1
		// = 5.5, which shows as 5/10.
		float value =slider.value *( maxCount-1);
		value = value + 1;
		nowCount = (int)value;
		transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = nowCount.ToString() + "/" + maxCount.ToString();
	}
    public override void OnClick(GameObject go)
    {
        if (go.name == "Close")
        {
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
		}
		else if(go.name=="OK")
		{
			//판매
			SaleDoing();
		}
		else if (go.name == "SalePopupBefore")
		{
			ResetCount(false);
		}
		else if (go.name == "SalePopupNext")
		{
			ResetCount(true);
		}

    }

	private void ResetCount(bool add)
	{
		if (add)
		{
			if (nowCount >= maxCount)
			{
				nowCount = maxCount;
			}
			else
				nowCount++;
			

		}
		else
		{
			if (nowCount <= 1)
			{
				nowCount = 1;
			}
			else
				nowCount--;

		}

		// With a single item, maxCount-1 is 0, so the bar is pinned full instead of dividing by
		// zero; otherwise a count of 5 out of 10 sets the bar to 4/9.
		if(maxCount-1 <=0 && nowCount-1<=0)
		{
			slider.value = 1;;
		}
		else
		slider.value = (nowCount-1) / (maxCount-1);
		transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = ((int)nowCount).ToString() + "/" + ((int)maxCount).ToString();
	}

	public void ResetItem(Net.InventoryItem selectitem)
	{
		this.selectitem = selectitem;
		maxCount = selectitem.Count;
		nowCount = maxCount;
		transform.FindChild("LabelPanel/Count").GetComponent<UILabel>().text = (nowCount).ToString() + "/" + (maxCount).ToString();
		// nowCount equals maxCount at this point, so this sets the bar to full.
		slider.value = (int)(nowCount / maxCount);

		// If the item code is missing from itemlist, the icon, name and grade stay unchanged, but
		// the count has already been set.
		if (!gamemanager.Instance.itemlist.ContainsKey(selectitem.code))
		{
			return;
		}
        Item item = gamemanager.Instance.itemlist[selectitem.code];
		UITexture tex = transform.FindChild("SelectItem/Texture").GetComponent<UITexture>();
        tex.mainTexture = LoadTexture("Icon/"+item.iconfilename);
        UILabel name= transform.FindChild("LabelPanel/Name").GetComponent<UILabel>();
        name.text = item.name;
        UISprite sp = transform.FindChild("SelectItem/Grade").GetComponent<UISprite>();
        sp.spriteName = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
    }

	private void SaleDoing()
	{
		// Nothing is sent when the count is 0 or no callback is set, but the popup closes either
		// way.
		if(nowCount>0 && onSaleDoing!=null)
		{
			onSaleDoing((short)nowCount);
		}
		BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);

	}

	void Update()
	{
		SliderChage();
	}
}
