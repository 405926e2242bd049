/*
 * Runs a partner shop screen that shows the player's partners in one inventory and a sale list in
 * another, sells partners through delete requests, and shows gold, gem and heart counts. Loading
 * works by request and answer: RequstItemList and SetReqPacketState send a request when cached
 * data is missing, and OnRecivePacket reacts to each answer by resetting an inventory or sending
 * the next request. Selling goes through confirmation popups. The grade trade path deletes the
 * chosen partner, then queues the other partners of equal or lower grade. WaitGradeTrade deletes
 * those one at a time, each delete answer starting the next step. Packet and user-info handlers
 * are attached only while the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class Partner_Shop : BaseController
{
    #region variable
    public enum E_REQ_PACKET
    {
        None = 0,
        ReqInven,
        ReqWarehouse,
        ReqSaleList,
        ReqEnd,
    }
    E_REQ_PACKET m_eReqPacket;
    #endregion

    #region User Interface

    PartnerInventory mMyPartner = null;
    JipsySaleItemInventory mShopPartner = null;
    Net.JipsySaleList mBuyPartner = null;
    Net.PartnerInfo mSellPartner = null;

    /// <summary>
    /// True while a grade trade batch runs; it makes each delete answer start the next queued
    /// delete instead of reloading the partner list.
    /// </summary>
    bool bGradeTrade = false;
    /// <summary>
    /// IDX values of partners still waiting to be deleted in the current grade trade; an entry is
    /// removed as its delete request is sent.
    /// </summary>
    List<long> gt_idList = new List<long>();
    /// <summary>
    /// Grade of the partner chosen for grade trade; other partners at or below this grade are
    /// queued.
    /// </summary>
    byte gt_grade = 0;
    /// <summary>
    /// Name of the partner most recently sent for deletion, shown in the progress popup.
    /// </summary>
    string gt_name = string.Empty;
    /// <summary>
    /// Progress popup reused across the steps of a batch; it is closed and cleared when the queue
    /// runs out.
    /// </summary>
    UIContainer m_DelayPopup;

    /// <summary>
    /// Queued count plus one for the first partner. Example: three partners queued gives 4, and
    /// after the first queued delete the text reads "[2/4]".
    /// </summary>
    int gt_listTotalCount = 0;

    /// <summary>
    /// Inventories and click handlers are set up once per object, before any Open call or packet
    /// can use them.
    /// </summary>
    void Awake()
    {
        InitInventory();
        SetBtn();
    }

    void SetBtn()
    {
        GameObject btnPanel = transform.FindChild("Asset").gameObject;
        // The gem and gold buttons below get DoingClick directly as their click handler.
        SetChildBtn(btnPanel);

        // chage popup 
        GameObject changeBtn = transform.FindChild("Asset/Gem/GemButton").gameObject;
        UIEventListenerSM.Get(changeBtn).onClick = DoingClick;

        GameObject changeBtn3 = transform.FindChild("Asset/Gold/GoldButton").gameObject;
        UIEventListenerSM.Get(changeBtn3).onClick = DoingClick;
    }

    void OnEnable()
    {
        // OnDisable removes these same handlers, so packets and user-info resets are handled only
        // while the shop is active.
        Networker.Instance.onResivePacket += new Networker.OnResivePacket(OnRecivePacket);
        NetDataManager.Instance.resetUserInfo += new NetDataManager.ResetUserInfo(UserInfoReset);
    }

    void OnDisable()
    {
        Networker.Instance.onResivePacket -= new Networker.OnResivePacket(OnRecivePacket);
        NetDataManager.Instance.resetUserInfo -= new NetDataManager.ResetUserInfo(UserInfoReset);
    }

    /// <summary>
    /// Stops any running grade trade and clears its queue so an interrupted batch is not resumed.
    /// Removing cached sale list 1 makes RequstItemList send a fresh sale-list request, after the
    /// inventory request if that is also missing. The shop inventory is then reset when the answer
    /// arrives in OnRecivePacket.
    /// </summary>
    public void Open()
    {
        StopCoroutine("WaitGradeTrade");
        bGradeTrade = false;
        gt_idList.Clear();
        NetDataManager.Instance.jipsySaleList.Remove(1);

        if (RequstItemList())
        {
            mShopPartner.Reset();
            m_bOnceUpdate = false;
        }

        UserInfoReset();
    }

    /// <summary>
    /// Itembox2 holds the player's partners and Itembox1 the sale list. The shop inventory gets
    /// type 1, the same value used as the sale list request type and cache key.
    /// </summary>
    void InitInventory()
    {
        mMyPartner = transform.FindChild("Itembox2").gameObject.AddComponent<PartnerInventory>();
        mShopPartner = transform.FindChild("Itembox1").gameObject.AddComponent<JipsySaleItemInventory>();

        mMyPartner.onSelectedItem += new PartnerInventory.delegateOnSelectItem(SelectMyItem);
        mShopPartner.onSelectedPartner += new JipsySaleItemInventory.delegateOnSelectPartner(SelectShopItem);

        mShopPartner.shopType = 1;
    }

    void SelectMyItem(Net.PartnerInfo item)
    {
        // 팝업창 열기 
        mSellPartner = item;
        PartnerDetailUI ui = BiSingleton<UIMgr>.Instance.OpenPopupPopup("PartnerDetailUI") as PartnerDetailUI;
        ui.InitItem(mSellPartner, new PartnerDetailUI.ButtonInfo[] { 
            null,
            null,
            new PartnerDetailUI.ButtonInfo(BiLocalization.Get(100222), OnSellPartner)
        }, string.Empty);
    }

    void SelectShopItem(Net.JipsySaleList saleItem)
    {
        mBuyPartner = saleItem;
        // The entry is stored either way, but the detail popup opens only when SoldOut is 0.
        if (saleItem.SoldOut == 0)
        {
            SaleDetailUI ui = BiSingleton<UIMgr>.Instance.OpenPopupPopup("JipsySaleDetailUI") as SaleDetailUI;
            ui.InitItem(saleItem, 1);
        }
    }

    void OnBuyPartner(string buttonName)
    {
        InventoryItemList soulList = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.General];
        // Counts held soul items of the sale's SoulItemCode in the general inventory. For example,
        // a Price of 30 with 25 held skips the confirmation and shows the not-enough popup.
        int currentCount = soulList.IsCount(mBuyPartner.SoulItemCode);
        if (currentCount >= mBuyPartner.Price)
        {
            PetData pd = DataLoader.m_PetDataList.GetData(mBuyPartner.ItemCode);
            string text = string.Format(BiLocalization.Get(100233), mBuyPartner.Price.ToString(), pd.Name);
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(text, BiLocalization.Get(100234), BiLocalization.Get(100839), BuyTradePartner);
            return;
        }
        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100235), null);
    }

    void OnSellPartner(string buttonName)
    {
        PetShopTrade();
    }

    void BuyTradePartner(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
        }
    }

    #endregion

    #region packet receiver
    /// <summary>
    /// Dispatches on packet id. A partner list answer refreshes the player's inventory. A delete
    /// answer reloads the list, or during a grade trade starts the next delete. Inventory and
    /// market list answers re-run RequstItemList, which chains inventory, then market. Once both
    /// are cached, the shop is reset and m_bOnceUpdate cleared so the next Update refreshes
    /// partners.
    /// </summary>
    void OnRecivePacket(int packet)
    {
        if (Net.PacketPartnerGetListAns.getid() == packet)
        {
            mMyPartner.Reset();
        }
        else if (Net.PacketPartnerDelAns.getid() == packet)
        {
            if (!bGradeTrade)
            {
                Net.PacketPartnerGetListReq reqmsg = new Net.PacketPartnerGetListReq();
                reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                Networker.Instance.mIOCPClient.send(reqmsg, false);
            }
            else
            {
                // Started by name so Open can stop it with StopCoroutine("WaitGradeTrade"); Unity
                // stops by name only coroutines started by name.
                StartCoroutine("WaitGradeTrade");
            }
        }
        else if (Net.PacketItemGradeDelAns.getid() == packet)
        {
            Net.PacketPartnerGetListReq reqmsg = new Net.PacketPartnerGetListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
        else if (Net.PacketInventoryItemListAns.getid() == packet)
        {
            if (RequstItemList())
            {
                mShopPartner.Reset();
                m_bOnceUpdate = false;
            }
        }
        else if (Net.PacketJipsyMarketListAns.getid() == packet)
        {
            if (RequstItemList())
            {
                mShopPartner.Reset();
                m_bOnceUpdate = false;
            }
        }
    }

    /// <summary>
    /// Returns true only when inventory type 3 and sale list 1 are both cached. Otherwise it sends
    /// one request, for the first missing item only, and returns false.
    /// </summary>
    bool RequstItemList()
    {
        if (!NetDataManager.Instance.item.ContainsKey(3))
        {
            Net.PacketInventoryItemListReq reqmsg = new Net.PacketInventoryItemListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            reqmsg.type = 3;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
            return false;
        }
        else if (!NetDataManager.Instance.jipsySaleList.ContainsKey(1))
        {
            Net.PacketJipsyMarketListReq reqmsg = new Net.PacketJipsyMarketListReq();
            reqmsg.Type = 1;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
            return false;
        }
        else
        	return true;
    }

    #endregion

    /// <summary>
    /// When partner data is not cached, the request's answer reaches mMyPartner.Reset through
    /// OnRecivePacket; otherwise the inventory is refreshed at once.
    /// </summary>
    public void SetReqPacketState()
    {
        if (NetDataManager.Instance.PartnerData == null)
        {
            Net.PacketPartnerGetListReq reqmsg = new Net.PacketPartnerGetListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
        else
        {
            mMyPartner.Reset();
        }
    }

    void UserInfoReset()
    {
        string gold = NetDataManager.Instance.userData.Gold.ToString();
        UILabel gold_text = transform.FindChild("Asset/Gold/Label").GetComponent<UILabel>();
        gold_text.text = gold;
        string gem = NetDataManager.Instance.userData.Cash.ToString();

        UILabel gem_text = transform.FindChild("Asset/Gem/Label").GetComponent<UILabel>();
        gem_text.text = gem;

        // Rpiont is shown with a fixed limit, for example 250 gives "250/1000".
        string stone = NetDataManager.Instance.userData.Rpiont.ToString() + "/1000";
        UILabel stone_text = transform.FindChild("Asset/Heart/Label").GetComponent<UILabel>();
        stone_text.text = stone;

        // The dialbox is shown only when bDoubleCubic is exactly 1.
        if (NetDataManager.Instance.bDoubleCubic == 1)
        {
            transform.FindChild("Asset/Dialbox").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Asset/Dialbox").gameObject.SetActive(false);
        }
    }

    public override void DoingClick(GameObject go)
	{
		// Dispatches on the object names looked up in SetBtn.
		if (go.name == "GemButton")
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp("CubicShopUI", true);
		}
        else if (go.name == "GoldButton")
        {
            BiSingleton<UIMgr>.Instance.OpenPopUp("ExChangeUI", true);
        }
    }

    public void PetShopGradeTrade()
    {
        PetData pd = DataLoader.m_PetDataList.GetData(mSellPartner.Code);
        // Grades 4 and above stop here with a popup, so the message below is built for grades 0 to
        // 3; a grade outside the switch leaves the text empty.
        if (pd.Grade >= 4)
        {
            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100236), null);
            return;
        }

        string grade = string.Empty;
        switch (pd.Grade)
        {
            case 0: grade = "-"; break;
            case 1: grade = "D"; break;
            case 2: grade = "C"; break;
            case 3: grade = "B"; break;
            case 4: grade = "A"; break;
            case 5: grade = "S"; break;
            case 6: grade = "SS"; break;
        }

        string msg = new StringBuilder().AppendFormat(BiLocalization.Get(201297), grade).ToString();
        BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(msg, SellOKgradetrade);
    }

    /// <summary>
    /// Below grade 4, the confirmation's cancel path goes through SellOKgradetrade, which offers
    /// grade trade. From grade 4 up, only a plain sale through SellTradePartner is offered, and the
    /// message shows just the price.
    /// </summary>
    public void PetShopTrade()
    {
        Net.PartnerInfo[] pList = NetDataManager.Instance.PartnerData;

        PetData pd = DataLoader.m_PetDataList.GetData(mSellPartner.Code);
        if (pd.Grade < 4)
        {
            string msg = new StringBuilder().AppendFormat(BiLocalization.Get(201298), pd.Name, pd.Price).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(msg, BiLocalization.Get(100996),
                BiLocalization.Get(201152), new OkPopupUI.OkPopUpClickOn(SellOKgradetrade));
        }
        else
        {
            string msg = new StringBuilder().AppendFormat(BiLocalization.Get(201299), pd.Price).ToString();
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(msg, BiLocalization.Get(100996),
                BiLocalization.Get(100839), new OkPopupUI.OkPopUpClickOn(SellTradePartner));
        }
    }

    /// <summary>
    /// OK sends a single delete; because bGradeTrade is false, its answer reloads the partner list.
    /// </summary>
    void SellTradePartner(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            Net.PacketPartnerDelReq reqmsg = new Net.PacketPartnerDelReq();
            reqmsg.PartnerIDX = mSellPartner.IDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
    }

    /// <summary>
    /// OK sells just this partner. Cancel opens a second confirmation that leads to
    /// Submit_GradeTrade. Any other button does nothing.
    /// </summary>
    void SellOKgradetrade(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            Net.PacketPartnerDelReq reqmsg = new Net.PacketPartnerDelReq();
            reqmsg.PartnerIDX = mSellPartner.IDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);
        }
        else if (button == OkPopupUI.Button.Cancle)
        {
            BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(201129), Submit_GradeTrade);
        }
    }

    /// <summary>
    /// Deletes the chosen partner, then queues every other partner in the current list whose grade
    /// is at or below its grade. For example, selling a grade 2 partner queues grades 0, 1 and 2
    /// but not 3.
    /// </summary>
    void Submit_GradeTrade(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            PetData pd = DataLoader.m_PetDataList.GetData(mSellPartner.Code);

            GradeTradeDoing(mSellPartner);

            bGradeTrade = true;
            gt_grade = (byte)pd.Grade;

            List<Net.PartnerInfo> partnerlist = mMyPartner.CurrentPartnerList();
            for (int i = 0; i < partnerlist.Count; i++)
            {
                if (partnerlist[i].IDX != mSellPartner.IDX)
                {
                    PetData pdx = DataLoader.m_PetDataList.GetData(partnerlist[i].Code);
                    if (gt_grade >= (byte)pdx.Grade)
                    {
                        gt_idList.Add(partnerlist[i].IDX);
                    }
                }
            }

            // The extra one counts the chosen partner already being deleted.
            gt_listTotalCount = gt_idList.Count + 1;
        }
    }

    void GradeTradeDoing(Net.PartnerInfo partnerInfo)
    {
        Net.PacketPartnerDelReq reqmsg = new Net.PacketPartnerDelReq();
        reqmsg.PartnerIDX = partnerInfo.IDX;
        Networker.Instance.mIOCPClient.send(reqmsg, false);
    }

    /// <summary>
    /// Calls SetReqPacketState once each time m_bOnceUpdate is cleared, which happens after the
    /// shop list is loaded.
    /// </summary>
    void Update()
    {
        if (!m_bOnceUpdate)
        {
            SetReqPacketState();
            m_bOnceUpdate = true;
        }
    }

    /// <summary>
    /// Sends a delete for the first queued IDX still found in the current partner list and records
    /// its name. Returns false when no queued IDX matches, which ends the batch; unmatched IDs stay
    /// in gt_idList.
    /// </summary>
    bool SendGradeTrade(byte grade)
    {
        List<Net.PartnerInfo> partnerlist = mMyPartner.CurrentPartnerList();

        for (int i = 0; i < gt_idList.Count; i++)
        {
            for (int j = 0; j < partnerlist.Count; j++)
            {
                if (gt_idList[i] == partnerlist[j].IDX)
                {
                    PetData pdx = DataLoader.m_PetDataList.GetData(partnerlist[j].Code);
                    gt_name = pdx.Name;
                    GradeTradeDoing(partnerlist[j]);

                    // Returning right after the removal keeps the loop index from going stale.
                    gt_idList.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Waits 0.3 seconds after a delete answer, then sends the next delete. When nothing is left,
    /// it clears the flag, reloads the partner list, closes the progress popup and logs the finish
    /// message.
    /// </summary>
    IEnumerator WaitGradeTrade()
    {
        yield return new WaitForSeconds(0.3f);

        if (!SendGradeTrade(gt_grade))
        {
            bGradeTrade = false;

            Net.PacketPartnerGetListReq reqmsg = new Net.PacketPartnerGetListReq();
            reqmsg.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(reqmsg, false);

            if (m_DelayPopup != null)
            {
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(m_DelayPopup.name);
            }
            m_DelayPopup = null;

            UnityEngine.Debug.Log(BiLocalization.Get(201300));
        }
        else
        {
            string msg = "[" + (gt_listTotalCount - gt_idList.Count) + "/" + gt_listTotalCount + "] ";
            string text = new StringBuilder().AppendFormat(BiLocalization.Get(201301), msg, gt_name).ToString();
            if (m_DelayPopup != null)
            {
                (m_DelayPopup.transform.FindChild("LabelPanel/Text")).GetComponent<UILabel>().text = text;
                // The long delay keeps the popup open until this coroutine closes it at the end of
                // the batch.
                m_DelayPopup.GetComponent<DelayPopupUI>().delay = 99999f;
            }
            else
                m_DelayPopup = BiSingleton<UIMgr>.Instance.OpenDelayPopup(text, 99999f, false);
        }
    }
}
