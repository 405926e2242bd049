/*
 * Fills a clan level-up message with the limits of the current level next to those of the next
 * level, both read from the clan level table. Init caches the label references that SetData
 * writes, so Init has to run before SetData. OnTranslation sets the fixed captions separately from
 * the data. The next level's Txt field decides whether a battle notice and its background are
 * shown, and that text is split into lines.
 */
using System;

/// <summary>
/// Current-level labels (paths ending in 0) and next-level labels (paths ending in 1) are kept in
/// pairs so each limit can be compared side by side.
/// </summary>
class ClanLevelUp : AchivementMsg
{
    private UILabel mCurMaxHeroLV;
    private UILabel mCurMaxFriendCount;
    private UILabel mCurMaxStamina;
    private UILabel mCurMaxHoly;

    private UILabel mNextMaxHeroLV;
    private UILabel mNextMaxFriendCount;
    private UILabel mNextMaxStamina;
    private UILabel mNextMaxHoly;
    
    private UILabel mBattleEnable;
    private UnityEngine.GameObject mBattleGra;

    public ClanLevelUp()
    {
    }
    
    public override void Init()
    {
        // Each path is resolved under this object's transform; if a child is missing, FindChild
        // returns null and the GetComponent call after it throws.
        mCurMaxHeroLV = transform.FindChild("LabelPanel/MaxHeroLv0").GetComponent<UILabel>();
        mCurMaxFriendCount = transform.FindChild("LabelPanel/MaxFriend0").GetComponent<UILabel>();
        mCurMaxStamina = transform.FindChild("LabelPanel/MaxStamina0").GetComponent<UILabel>();
        mCurMaxHoly = transform.FindChild("LabelPanel/MaxHoly0").GetComponent<UILabel>();
        mNextMaxHeroLV = transform.FindChild("LabelPanel/MaxHeroLv1").GetComponent<UILabel>();
        mNextMaxFriendCount = transform.FindChild("LabelPanel/MaxFriend1").GetComponent<UILabel>();
        mNextMaxStamina = transform.FindChild("LabelPanel/MaxStamina1").GetComponent<UILabel>();
        mNextMaxHoly = transform.FindChild("LabelPanel/MaxHoly1").GetComponent<UILabel>();
        mBattleEnable = transform.FindChild("LabelPanel/BattleEnable").GetComponent<UILabel>();
        mBattleGra = transform.FindChild("BlueGra").gameObject;
        base.Init();
    }

    public override void OnTranslation()
    {
        // The caption is the localized string with an exclamation mark appended.
        transform.FindChild("LabelPanel/Label_0").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}!", BiLocalization.Get(201269)).ToString();
        transform.FindChild("LabelPanel/Label_1").GetComponent<UILabel>().text = BiLocalization.Get(201270);
        transform.FindChild("LabelPanel/Label_2").GetComponent<UILabel>().text = BiLocalization.Get(100789);
        transform.FindChild("LabelPanel/Label_3").GetComponent<UILabel>().text = BiLocalization.Get(201271);
        transform.FindChild("LabelPanel/Label_4").GetComponent<UILabel>().text = BiLocalization.Get(100787);
    }

    public void SetData(int currentLV, int nextLV)
    {
        // The level number is written before the table lookups, so it is shown even when SetData
        // returns early.
        transform.FindChild("LabelPanel/NameLabel").GetComponent<UILabel>().text = nextLV.ToString();

        ClanLevel curLV = DataLoader.m_ClanLevelList.GetData(currentLV);
        ClanLevel reqLv = DataLoader.m_ClanLevelList.GetData(nextLV);

        // If either level has no table row, nothing below runs and the limit labels keep whatever
        // text they held before.
        if (curLV == null || reqLv == null)
            return;

        SetMsg(nextLV.ToString());
        mCurMaxHeroLV.text = curLV.MaxCharLv.ToString();
        // ShrinkContent scales the text down to fit the label instead of letting it overflow.
        mCurMaxHeroLV.overflowMethod = UILabel.Overflow.ShrinkContent;
        mNextMaxHeroLV.text = reqLv.MaxCharLv.ToString();
        mNextMaxHeroLV.overflowMethod = UILabel.Overflow.ShrinkContent;
        mCurMaxFriendCount.text = curLV.friend.ToString();
        mCurMaxFriendCount.overflowMethod = UILabel.Overflow.ShrinkContent;
        mNextMaxFriendCount.text = reqLv.friend.ToString();
        mNextMaxFriendCount.overflowMethod = UILabel.Overflow.ShrinkContent;
        mCurMaxStamina.text = curLV.ap.ToString();
        mCurMaxStamina.overflowMethod = UILabel.Overflow.ShrinkContent;
        mNextMaxStamina.text = reqLv.ap.ToString();
        mNextMaxStamina.overflowMethod = UILabel.Overflow.ShrinkContent;
        mCurMaxHoly.text = curLV.relic.ToString();
        mCurMaxHoly.overflowMethod = UILabel.Overflow.ShrinkContent;
        mNextMaxHoly.text = reqLv.relic.ToString();
        mNextMaxHoly.overflowMethod = UILabel.Overflow.ShrinkContent;

        // An empty Txt or the literal "0" means the next level has no battle notice, so both the
        // label and its background are hidden.
        if (String.IsNullOrEmpty(reqLv.Txt) || reqLv.Txt == "0")
        {
            mBattleEnable.gameObject.SetActive(false);
            mBattleGra.SetActive(false);
        }
        else
        {
            mBattleEnable.gameObject.SetActive(true);
            mBattleGra.SetActive(true);

            // Both "/n" and "/" act as line separators: "A/nB/C" becomes "A/B/C", splits into
            // three parts and is shown as "A", "B" and "C" on separate lines.
            String strTemp = reqLv.Txt.Replace("/n", "/");
            String[] arr = strTemp.Split('/');

            for (int i = 0; i < arr.Length; ++i)
            {
                // The first part replaces any earlier text, so a repeated SetData call does not
                // keep appending to the previous notice.
                if (i == 0)
                {
                    mBattleEnable.text = arr[i];
                    continue;
                }

                mBattleEnable.text += "\n" + arr[i];
            }
            mBattleEnable.overflowMethod = UILabel.Overflow.ShrinkContent;
        }
    }
}
