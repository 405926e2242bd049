/*
 * Shows the results of a world boss battle after a short delay, then lets the player end the game
 * or open stats. Init looks up the result button, the optional status button and the score labels,
 * and hides both buttons. Open starts DelayResult, which plays an effect and waits two seconds. It
 * then fills the labels from the values passed to SetResult and shows the buttons. OnClick sends
 * the game state to End or opens the Stats popup.
 */
using System.Collections;
using UnityEngine;

class WorldBossResultUI : UIContainer
{
	private int mPPoint;
	private int mTotalDamage;

	private GameObject mResultObj;
	private GameObject mStatsObj;

	private UILabel mPPointLabel;
	private UILabel mTotalDamageLabel;
	private UILabel mMaxDamageLabel;

	public WorldBossResultUI()
	{
	}

	public override void Init()
	{
		mResultObj = transform.FindChild("Btn_Result").gameObject;
		UIEventListenerSM.Get(mResultObj).onClick += OnClick;
		mResultObj.SetActive(false);


		// The status button may be missing from the hierarchy. In that case mStatsObj stays null,
		// and later code checks for that.
		if(transform.FindChild("Btn_Status") != null)
		{
			mStatsObj = transform.FindChild("Btn_Status").gameObject;
			UIEventListenerSM.Get(mStatsObj).onClick += OnClick;
			mStatsObj.SetActive(false);
		}
		mPPointLabel = transform.FindChild("Status/Score1/Score").GetComponent<UILabel>();
		mTotalDamageLabel = transform.FindChild("Status/Score0/Score").GetComponent<UILabel>();
		mMaxDamageLabel = transform.FindChild("Status/Score2/Score").GetComponent<UILabel>();

		base.Init();
	}

	public override void Open()
	{
		StartCoroutine(DelayResult());

		base.Open();
	}

	public override void OnTranslation()
	{
		(transform.FindChild("Status/Lab_QuestSuccess").GetComponent<UILabel>()).text = BiLocalization.Get(201249);
		(transform.FindChild("Status/Score0/Point").GetComponent<UILabel>()).text = BiLocalization.Get(100701);
		(transform.FindChild("Status/Score2/Point").GetComponent<UILabel>()).text = BiLocalization.Get(201250);
		(transform.FindChild("Btn_Result/Label").GetComponent<UILabel>()).text = BiLocalization.Get(100032);
		if(transform.FindChild("Btn_Status/Label") != null)
		{
			(transform.FindChild("Btn_Status/Label").GetComponent<UILabel>()).text = BiLocalization.Get(201388);
		}
	}

	/// <summary>
	/// These values are read only when DelayResult resumes. They must be set before the two-second
	/// wait that starts in Open ends.
	/// </summary>
	public void SetResult(int PPoint, int damage)
	{
		mPPoint = PPoint;
		mTotalDamage = damage;
	}

	public override void OnClick(GameObject go)
	{
		switch( go.name )
		{
			case "Btn_Result" :
			{
				DungeonManager.SetGameState(E_GAME_STATE.End);
			}
			break;

			case "Btn_Status" :
			{
				StatsUI stats = BiSingleton<UIMgr>.Instance.OpenPopupPopup("Stats") as StatsUI;
			}
			break;
		}

		base.OnClick(go);
	}

	IEnumerator DelayResult()
	{
		// If the effect resource fails to load, the effect is skipped, but the wait and the
		// results still follow.
		GameObject effectOrg = Resources.Load("UIEffect/BattleResult") as GameObject;
		if (effectOrg != null)
		{
			GameObject effect = Object.Instantiate(effectOrg) as GameObject;
			effect.transform.parent = transform;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;

			BiUtil.LayerChange(effect.transform, "UIPopup");
		}

		yield return new WaitForSeconds(2f);

		// Shows the larger of this run's total and the stored BossDamage. For example, 5000
		// against 8000 shows 8000.
		var highDamage = Mathf.Max(mTotalDamage, NetDataManager.Instance.worldbossdata.BossDamage);
		mMaxDamageLabel.text = highDamage.ToString();
		mTotalDamageLabel.text = mTotalDamage.ToString();
		mPPointLabel.text = mPPoint.ToString();

		// Both buttons stay hidden from Init until this point, so the player cannot act before the
		// scores are shown.
		mResultObj.SetActive(true);
		if(mStatsObj != null)
		{
			mStatsObj.SetActive(true);
		}
	}

	/// <summary>
	/// Returning false reports this window as not closable.
	/// </summary>
	public override bool IsCloseEnable()
	{
		return false;
	}
}
