/*
 * Sets up a screen that reports itself as not closable, shows a title label chosen by publish
 * type, and picks a random background from _bgList each time it opens; Init must run first so the
 * background texture reference exists.
 */
using UnityEngine;

public class BiUI : UIContainer
{
	public UIProgressBar progress;
	public UILabel state;
	public UILabel downLoadstate;
	public UILabel downprogresslabel;

	UITexture uiTexture;

	public string[] _bgList = null;

	public override void Init()
	{	
		uiTexture = transform.FindChild("BGPanel/BG").GetComponent<UITexture>();

		if(DqGlobal.ePublishType != E_PUBLISH_TYPE.Weme)
		{
			transform.FindChild("LabelPanel/Title").gameObject.SetActive(true);
			transform.FindChild("LabelPanel/TitleKakao").gameObject.SetActive(false);
		}
		else 
		{
			transform.FindChild("LabelPanel/TitleKakao").gameObject.SetActive(true);
			transform.FindChild("LabelPanel/Title").gameObject.SetActive(false);
		}

		base.Init();
	}
	
	public override bool IsCloseEnable ()
	{
		return false;
	}

	public override void Open()
	{
		if(_bgList.Length > 0 )
		{
			// Random.Range with ints excludes its upper bound, so a list of 3 names yields index
			// 0, 1 or 2.
			string BGname = _bgList[Random.Range(0,_bgList.Length)];
			
			if(uiTexture != null)
			{
				uiTexture.mainTexture = LoadTexture("Loading/" + BGname);
			}
		}

		if(DqGlobal.ePublishType == E_PUBLISH_TYPE.Weme)
		{
		}
			
		base.Open();
	}

	public override void Close()
	{
		// After Close, Open skips the background until Init runs again.
		uiTexture = null;
		
		base.Close();
	}
}
