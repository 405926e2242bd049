/*
 * Shows the local player's name, level, experience gauge and twenty stat values. Init caches the
 * StatusCount panel and wires the back button. Each Open first runs Reset, which fills in name,
 * level and experience and blanks the CountN labels. UpdatePanelInfo then writes stat values from
 * gamemanager.Instance.localplayer into those labels by index. OnTranslation writes the matching
 * NameN captions, and iteminfo carries the item id and level that CalWeponData totals into attack
 * and defence.
 */
using System.Text;
using UnityEngine;

/// <summary>
///     아이템 정보
/// </summary>
public class iteminfo
{
    /// <summary>
    /// In CalWeponData, each level above 1 adds a tenth of the item's base attack and defence.
    /// </summary>
    public int lv;
    /// <summary>
    /// This id is looked up in gamemanager.itemlist, and ids not found there contribute nothing.
    /// </summary>
    public int itemid;
}

/// <summary>
///     캐릭터 정보 UI
/// </summary>
internal class CharacterInfoUI : UIContainer
{
    /// <summary>
    ///     캐릭터 정보 패널
    /// </summary>
    private GameObject mCharacterInfoPanel;

    /// <summary>
    ///     초기화
    /// </summary>
    public override void Init()
    {
        // Cached once so that Reset and UpdatePanelInfo can find its CountN children. The path
        // must exist when Init runs.
        mCharacterInfoPanel = transform.FindChild("Status/StatusCount").gameObject;
        BtnSet();
        base.Init();
    }

    /// <summary>
    /// The name and level each pick between a sprite and a label, depending on which child or
    /// component the prefab provides.
    /// </summary>
    public override void Reset()
    {
        // 이름 설정
        if (transform.FindChild("Status/Name") != null && transform.FindChild("Status/Name").GetComponent<UISprite>() != null)
        {
            // A UISprite on Name gets a sprite name; otherwise a UILabel gets text. Both come from
            // the local player's player value cast to byte.
            transform.FindChild("Status/Name").GetComponent<UISprite>().spriteName = UIBehaviour.SetCharSpriteName((byte)gamemanager.Instance.localplayer.player);
        }
        else if (transform.FindChild("Status/Name").GetComponent<UILabel>() != null)
        {
            transform.FindChild("Status/Name").GetComponent<UILabel>().text = UIBehaviour.SetCharName((byte)gamemanager.Instance.localplayer.player);
        }

        // 레벨
        if (transform.FindChild("Status/Number") != null)
        {
            // 10 이하
            if (NetDataManager.Instance.playCharacter.LV < 10)
            {
                // This branch takes its digit from localplayer.m_Level, while the test above and
                // the two-digit branch read playCharacter.LV.
                transform.FindChild("Status/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(gamemanager.Instance.localplayer.m_Level);
                transform.FindChild("Status/Number/Lev2").gameObject.SetActive(false);
            }
            else
            {
                // Two-digit levels are split into tens and units; for example, level 37 shows
                // digit 3 in Lev1 and 7 in Lev2.
                int level = NetDataManager.Instance.playCharacter.LV / 10;
                int level1 = NetDataManager.Instance.playCharacter.LV % 10;

                transform.FindChild("Status/Number/Lev1").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(level);
                transform.FindChild("Status/Number/Lev2").gameObject.SetActive(true);
                transform.FindChild("Status/Number/Lev2").GetComponent<UISprite>().spriteName = UIBehaviour.SetNumSpriteName(level1);
            }
        }
        else if (transform.FindChild("Status/LV").GetComponent<UILabel>() != null)
        {
            // Without a Number object, the level is shown as text, e.g. LV37.
            transform.FindChild("Status/LV").GetComponent<UILabel>().text = "LV" + NetDataManager.Instance.playCharacter.LV.ToString();
        }

        // 경험치 게이지
        UserLevel data = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
        int curruntEXP = NetDataManager.Instance.playCharacter.EXP;
        // The needed experience comes from the UserLevel row for the current level. The bar shows
        // the ratio, e.g. 450 of 1000 gives 0.45; a need of 0 makes the float division yield
        // infinity or NaN rather than throw.
        int needEXP = data.need;
        transform.FindChild("Label").GetComponent<UILabel>().text = curruntEXP + "/" + needEXP;
        transform.FindChild("ProgressBar/Bar").GetComponent<UISlider>().value = curruntEXP/ (float) needEXP;

        // 정보 리샛
        for ( int i = 0; i < mCharacterInfoPanel.transform.childCount; i++ ) {
            // Children are found by the name Count plus the index, and missing names are skipped,
            // so this clears Count0 up to one below the child count.
            Transform countObj = mCharacterInfoPanel.transform.FindChild("Count"+i);
            if ( countObj == null ) {
                continue;
            }
            UILabel label = countObj.GetComponent<UILabel>();
            label.text = string.Empty;
        }
    }

    /// <summary>
    ///     UI 오픈
    /// </summary>
    public override void Open()
    {
        // 리샛
        Reset();

        // 정보 업데이트
        UpdatePanelInfo();

        // Reset blanks the CountN labels before UpdatePanelInfo fills them. If no character state
        // exists, UpdatePanelInfo returns early and the labels stay empty.
        base.Open();
    }

    /// <summary>
    ///     번역
    /// </summary>
    public override void OnTranslation() {
        // Caption NameN pairs with value CountN from UpdatePanelInfo. Each caption is the
        // localized text with a colon appended.
        transform.FindChild("Status/StatusName/Name0").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100724)).ToString();
        transform.FindChild("Status/StatusName/Name1").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100723)).ToString();
        transform.FindChild("Status/StatusName/Name2").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100721)).ToString();
        transform.FindChild("Status/StatusName/Name3").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100722)).ToString();
        transform.FindChild("Status/StatusName/Name4").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100717)).ToString();
        transform.FindChild("Status/StatusName/Name5").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100783)).ToString();
        transform.FindChild("Status/StatusName/Name6").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100318)).ToString();
        transform.FindChild("Status/StatusName/Name7").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100782)).ToString();
        transform.FindChild("Status/StatusName/Name8").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100230)).ToString();
        transform.FindChild("Status/StatusName/Name9").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100229)).ToString();
        transform.FindChild("Status/StatusName/Name10").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100231)).ToString();
        transform.FindChild("Status/StatusName/Name11").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100781)).ToString();
        transform.FindChild("Status/StatusName/Name12").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100780)).ToString();
        transform.FindChild("Status/StatusName/Name13").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100232)).ToString();
        transform.FindChild("Status/StatusName/Name14").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100779)).ToString();
        transform.FindChild("Status/StatusName/Name15").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100778)).ToString();
        transform.FindChild("Status/StatusName/Name16").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100777)).ToString();
        transform.FindChild("Status/StatusName/Name17").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100776)).ToString();
        transform.FindChild("Status/StatusName/Name18").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100775)).ToString();
        transform.FindChild("Status/StatusName/Name19").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100774)).ToString();
    }

    #region OnClick

    /// <summary>
    ///     클릭이벤트
    /// </summary>
    /// <param name="go">Go.</param>
    public override void OnClick(GameObject go) {
        switch ( go.name ) {
            // The back button closes this UI through UIMgr, and every click also reaches
            // base.OnClick.
            case "Btn_back":
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
        }
        base.OnClick(go);
    }

    #region 스탯 정보 계산

    /// <summary>
    ///     웨폰 데미지 구하기
    /// </summary>
    private Net.PacketItemStatusAns CalWeponData(iteminfo[] items)
    {
        // Sums attack and defence over the non-null items found in itemlist. Each item adds its
        // base value plus a truncated tenth of it per level above 1; for example, base 50 at level
        // 3 adds 50 + (int)(50 * 0.1 * 2) = 60, and level 1 adds just 50.
        int def = 0, att = 0;

        int i = 0;
        for (i = 0; i<items.Length; i++)
        {
            if (items[i] == null)
                continue;

            if (gamemanager.Instance.itemlist.ContainsKey(items[i].itemid))
            {
                att += (int)(gamemanager.Instance.itemlist[items[i].itemid].attak + (int)(gamemanager.Instance.itemlist[items[i].itemid].attak * 0.1f * (items[i].lv - 1)));
                def += (int)(gamemanager.Instance.itemlist[items[i].itemid].defence + (int)(gamemanager.Instance.itemlist[items[i].itemid].defence * 0.1f * (items[i].lv - 1)));
            }
        }

        // The totals are returned as Atk and Def in a PacketItemStatusAns that is built here, not
        // received from the network.
        Net.PacketItemStatusAns packet = new Net.PacketItemStatusAns();
        packet.Atk = att;
        packet.Def = def;
        return packet;
    }

    /// <summary>
    ///     스텟 정보 업데이트
    /// </summary>
    private void UpdatePanelInfo() {
        // 캐릭터 정보 없으면 리턴
        if ( NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null ) return;

        /** 기본 수치 계산 **/
        Net.PacketItemStatusAns weponData = null;
        float weponDamage = 0;
        float realHP = 0;
		float realDef = 0;

        // 웨폰 공격력 계산
        if ( weponData != null ) {
            weponDamage = gamemanager.Instance.localplayer.m_fWeaponDamage;
            realHP = gamemanager.Instance.localplayer.m_fullhp;
			realDef = gamemanager.Instance.localplayer.m_fDefence;
        }
        else {
			weponDamage = gamemanager.Instance.localplayer.m_fWeaponDamage;
			realHP = gamemanager.Instance.localplayer.m_fullhp;
			realDef = gamemanager.Instance.localplayer.m_fDefence;
        }

        // 스텟 정보
        Player play = gamemanager.Instance.localplayer;
        // Each CountN child maps by index to one localplayer value: 0 to 3 are the four base
        // attributes, 4 to 13 are combat values, and 14 to 19 are the six resistances. Any index
        // above 19 gets an empty string. Unlike Reset, every index below childCount must have a
        // CountN child here.
        for ( int i = 0; i < mCharacterInfoPanel.transform.childCount; i++ ) {
            UILabel label = mCharacterInfoPanel.transform.FindChild("Count"+i).GetComponent<UILabel>();
            string text = string.Empty;
            switch ( i ) {
                case 0:
                    text = play.m_nStrengh.ToString();
                    break;
                case 1:
                    text = play.m_nDexterity.ToString();
                    break;
                case 2:
                    text = play.m_nInteligence.ToString();
                    break;
                case 3:
                    text = play.m_nVitality.ToString();
                    break;
                case 4:
                    // Float stats are cast to int before display, so the fraction is truncated;
                    // for example, 123.9 shows as 123.
                    text = ((int) play.m_fWeaponDamage).ToString();
                    break;
                case 5:
                    text = ((int) play.m_CriticalChance).ToString();
                    break;
                case 6:
                    text = ((int) play.m_CriticalDamage).ToString();
                    break;
                case 7:
                    // This value is shown without the int cast its neighbours use.
                    text = (play.m_fDecCoolDown).ToString();
                    break;
                case 8:
                    text = ((int) play.m_fullhp).ToString();
                    break;
                case 9:
                    text = ((int) play.m_fDefence).ToString();
                    break;
                case 10:
                    text = ((int) play.m_fdodgeRate).ToString();
                    break;
                case 11:
                    text = ((int) play.m_CriDef).ToString();
                    break;
                case 12:
                    text = ((int) play.m_fullmp ).ToString();
                    break;
                case 13:
                    text = ((int) play.m_speed).ToString();
                    break;
                case 14:
                    text = (play.m_nFireResi).ToString();
                    break;
                case 15:
                    text = (play.m_nColdResi).ToString();
                    break;
                case 16:
                    text = (play.m_nThunderResi).ToString();
                    break;
                case 17:
                    text = (play.m_nPoisonResi).ToString();
                    break;
                case 18:
                    text = (play.m_nHolyResi).ToString();
                    break;
                case 19:
                    text = (play.m_nDarkResi).ToString();
                    break;
            }
            label.text = text;
        }
    }

    #endregion

    #region Btn Set

    /// <summary>
    ///     버튼 셋팅
    /// </summary>
    private void BtnSet() {
        // 뒤로가기
        UIEventListenerSM.Get(transform.FindChild("Btn_back").gameObject).onClick = OnClick;
    }

    #endregion
    #endregion
}
