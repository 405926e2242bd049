/*
 * Drives the loading screen. Init registers it with the UI manager, caches its labels, slider and
 * background, and fills the top area from a pet picked by the pet loading list: its name, grade
 * badge and up to three skills. Open shows a random tip and background and resets progress to
 * zero; callers then drive it through SetLoadType and the two progress setters. Close and Quit
 * both clear the background, and Close also asks gamemanager to load the loading model.
 */
using UnityEngine;

class LoadingUI : UIContainer
{
	UICustomSlider mProgress;
	UILabel mPercentLabel;
	UILabel mActionLabel;
	UILabel mTipLabel;

	UITexture mBG;
	UIModel mUIModel;

	public string[] _loadingTexture;

	public override void Init()
	{
		BiSingleton<UIMgr>.Instance.uiLoading = this;

		mProgress = transform.FindChild("Bottom/loadingGage").GetComponent<UICustomSlider>();
		transform.FindChild("Bottom/loadingGage").GetComponent<UIProgressBar>().value = 0.0f;
		mPercentLabel = transform.FindChild("Bottom/progresslabel").GetComponent<UILabel>();
		mActionLabel = transform.FindChild("LabelPanel/Action").GetComponent<UILabel>();
		mTipLabel = transform.FindChild("LabelPanel/Tip1").GetComponent<UILabel>();
		mBG = transform.FindChild("BGPanel/BG").GetComponent<UITexture>();

		// The flag is off only while the pet model texture below is loaded, and is switched back
		// on before base.Init.
		UITexture.UseSticky = false;
		
		UITexture model = transform.FindChild("Model").GetComponent<UITexture>();
		
		LoaindgUIPetData? data = DataLoader.m_LoadingUIPetList.GetPetData();
		
		// With no pet entry, the name, grade and skill boxes keep their scene defaults.
		if(data.HasValue)
		{	
			PetData patnerdata = DataLoader.m_PetDataList.GetData(data.Value.code);
			
			SetLabel(patnerdata);
			SetSkill( patnerdata );

			model.mainTexture = LoadTexture("Loading/" + data.Value.texture);
			model.MakePixelPerfect();
		}

		UITexture.UseSticky = true;

		base.Init();
	}

	void SetLabel(PetData data)
	{
		UILabel name = transform.FindChild ("Top/Name").GetComponent<UILabel>();
		UISprite grade = transform.FindChild ("Top/Grade").GetComponent<UISprite>();
		
		name.text = data.Name;
		
		// Grade 0 clears the badge, and 1 to 6 map to D, C, B, A, S and SS; any other value leaves
		// the sprite as it was.
		switch(data.Grade)
		{
		case 0:
			grade.spriteName = string.Empty;
			break;
		case 1:
			grade.spriteName = "Bg_ClassD";
			break;
		case 2:
			grade.spriteName = "Bg_ClassC";
			break;
		case 3:
			grade.spriteName = "Bg_ClassB";
			break;
		case 4:
			grade.spriteName = "Bg_ClassA";
			break;
		case 5:
			grade.spriteName = "Bg_ClassS";
			break;
		case 6:
			grade.spriteName = "Bg_ClassSS";
			break;

		}
		
	}
	
	void SetSkill(PetData data)
	{
		for(int i = 0; i < 3; i ++)
		{
			Transform boxobj = transform.FindChild("SkillBox/SkillList"+i);
			PatnerActiveSkillData skill = DataLoader.m_PatnerActiveSkillDataList.GetData(data.SkillID[i], 1);
			
			// A missing skill hides its box and returns, so later boxes are left as they are: if
			// the second skill is missing, the second box is hidden and the third is not filled.
			if(skill == null)
			{
				boxobj.gameObject.SetActive(false);
				return;
			}
			
			UITexture texture = boxobj.FindChild("Skill/Skill").GetComponent<UITexture>();
			UILabel name = boxobj.FindChild("Name0").GetComponent<UILabel>();
			UILabel status = boxobj.FindChild("SpeStatus").GetComponent<UILabel>();

			texture.mainTexture = LoadTexture("Icon/"+ skill.IconName);
			name.text = skill.SkillName;

			System.Text.StringBuilder str = new System.Text.StringBuilder();
			
			// The skill text is a format string: with damage it gets damage then three buff values
			// as {0} to {3}; without damage, the buff values take {0} to {2}.
			if(skill.Damage != 0)
			{
				str.AppendFormat(data.SkillText[i], skill.Damage, skill.BuffValue[0], skill.BuffValue[1], skill.BuffValue[2]);
			}
			else
			{
				str.AppendFormat(data.SkillText[i],  skill.BuffValue[0], skill.BuffValue[1], skill.BuffValue[2]);
			}
			
			status.text = str.ToString();
		}
	}

	public override void Open()
	{
		System.Random rnd = new System.Random();

		string tipStr = string.Empty;

		if(DataLoader.m_TipData.GetCount() > 0)
		{
			// Next excludes its upper bound, so with 5 tips the index is 1 to 4, and a single tip
			// gives index 1.
			int tipIndex = rnd.Next(1,DataLoader.m_TipData.GetCount());
			TipData data = DataLoader.m_TipData.GetData(tipIndex);
			
			if(data != null)
			{
				tipStr = data.Txt;
			}
		}

		mTipLabel.text = tipStr;

		NewUI();

		SetProgress(0.0f);

		base.Open();
	}
	
	void NewUI()
	{
		if(_loadingTexture.Length > 0 )
		{
			int randomNum = 0;
			string randomBG = null;
			
			// Any index of _loadingTexture may be chosen.
			randomNum = UnityEngine.Random.Range(0, _loadingTexture.Length);
			
			randomBG = _loadingTexture[randomNum];
			
			mBG.mainTexture = LoadTexture("Loading/" + randomBG);
		}
	}
	
	public override void Close ()
	{
		mBG.mainTexture = null;
		
		gamemanager.Instance.LoadLoadingUIModel();
		
		base.Close();
	}
	public override void Quit ()
	{
		mBG.mainTexture = null;
		mBG = null;
		
		if(mUIModel != null)
		{
			UIModel.Delete(mUIModel);
		}

		base.Quit ();
	}
	public void SetLoadType(int type)
	{
		if( mActionLabel == null) return;
		
		mActionLabel.text = BiLocalization.Get(type);
		mActionLabel.MakePixelPerfect();
	}
	
	public void SetProgress(float percentage)
	{
		mProgress.SetValue(percentage, 0.5f);
	}
	
	public void SetProgressDirect(float percentage)
	{
		mProgress.SetValueDir(percentage);
	}
}
