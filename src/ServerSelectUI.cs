/*
 * Lists the seasons so the player can pick one and restart into it. Init sends a season list
 * request and copies the current season number from NetDataManager. When the answer arrives, the
 * list is copied and sorted, one row is built per season, and the current-season panel is filled.
 * Row clicks move selectIndex and the highlight. The entrance button hands the selected season
 * number to gamemanager and restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net;
using UnityEngine;

public class ServerSelectUI : UIContainer
{
    /// <summary>
    /// Row objects kept in the same order as m_seasonList, so a row's Count indexes both lists.
    /// </summary>
    private List<GameObject> m_ServerListOBJ = new List<GameObject>();

    private List<Net.SeasonInfo> m_seasonList = new List<Net.SeasonInfo>();

    /// <summary>
    /// A season number, not a list index. It stays -1 until RequestPacket copies it.
    /// </summary>
    private short currentSeason = -1;

	/// <summary>
	/// Index of the chosen row in m_seasonList and m_ServerListOBJ; -1 means no row is chosen.
	/// </summary>
	private short selectIndex = -1;

    public override void Init()
    {
        RequestPacket();

        BtnSet();
    }

	public override void OnTranslation()
	{
        transform.FindChild("Lab_Channel").GetComponent<UILabel>().text = BiLocalization.Get(101054);

        transform.FindChild("Btn_Entrance/Channel").GetComponent<UILabel>().text = BiLocalization.Get(201255);
	}

    private void RequestPacket()
    {
        Net.PacketGetSeasonListReq req = new Net.PacketGetSeasonListReq();
        Networker.Instance.mIOCPClient.send(req, false);

        // The current season is read right after the request is sent, before its answer can
        // arrive.
        currentSeason = NetDataManager.Instance.currentSeason;
    }

    private void GetListSort()
    {
        m_seasonList.Clear();
        for (int i = 0; i < NetDataManager.Instance.seasonInfo.Count(); i++)
        {
            m_seasonList.Add(NetDataManager.Instance.seasonInfo[i]);
        }

        // Sorts by AccLv descending, then by SeasonNum descending on ties. For example, (AccLv 5,
        // season 2), (5, 3) and (9, 1) become (9, 1), (5, 3), (5, 2).
        m_seasonList.Sort(
            (Net.SeasonInfo x, Net.SeasonInfo y) =>
            {
                int ret = y.AccLv.CompareTo(x.AccLv);

                if (ret == 0)
                {
                    ret = y.SeasonNum.CompareTo(x.SeasonNum);
                }

                return ret;
            }
         );
    }

    private void SetCurrentSeason()
    {
        // The entry is taken from the unsorted seasonInfo at position currentSeason-1, so season 3
        // reads element 2.
        Net.SeasonInfo cSeason = NetDataManager.Instance.seasonInfo[currentSeason - 1];
        Transform currentServerPanel = transform.FindChild("CurrentServer");
        string seasonName = DataLoader.m_ServerListData.GetServerName(cSeason.SeasonNum);
        currentServerPanel.FindChild("Lab_Season").GetComponent<UILabel>().text = seasonName;
        currentServerPanel.FindChild("Lab_Number").GetComponent<UILabel>().text = cSeason.AccLv.ToString();

        // Lights the row that SetSeason recorded for the current season.
        SelectChanel(selectIndex);
    }

    private short GetSeasonNum(short idx)
    {
        return m_seasonList[idx].SeasonNum;
    }

    private void SetSeason()
    {
        // Rows from an earlier answer are destroyed first, so a repeated answer doesn't stack a
        // second set.
        if (m_ServerListOBJ.Count != 0)
        {
            for (int i = 0; i < m_ServerListOBJ.Count; i++)
                Destroy(m_ServerListOBJ[i].gameObject);
            m_ServerListOBJ.Clear();
        }

        GameObject clipingPanel = transform.FindChild("ChannelClipingPanel/ListPanel").gameObject;

        for (int i = 0; i < m_seasonList.Count; i++)
        {
            Net.SeasonInfo item = m_seasonList[i];

            GameObject itemOBJ = Instantiate(Resources.Load("UIRenewal/ServerList")) as GameObject;
            BiUtil.LayerChange(itemOBJ.transform, LayerMask.LayerToName(gameObject.layer));

            itemOBJ.transform.parent = clipingPanel.transform;
            // Rows stack downwards 70 units apart: row 0 sits at y 0 and row 2 at y -140.
            itemOBJ.transform.localPosition = new Vector3(0, i * -70, 0);
            itemOBJ.transform.localScale = Vector3.one;
            itemOBJ.layer = gameObject.layer;
            itemOBJ.name = "SeasonList";

            string seasonName = DataLoader.m_ServerListData.GetServerName(item.SeasonNum);
            itemOBJ.transform.FindChild("Lab_Season").GetComponent<UILabel>().text = seasonName;
            // AccLv 0 hides the level label and shows a localized text instead of a number.
            if (item.AccLv == 0)
            {
                itemOBJ.transform.FindChild("Lab_ClanLV").gameObject.SetActive(false);
                itemOBJ.transform.FindChild("Lab_Number").GetComponent<UILabel>().text = BiLocalization.Get(201256);
            }
            else
            {
                itemOBJ.transform.FindChild("Lab_Number").GetComponent<UILabel>().text = item.AccLv.ToString();
            }
            itemOBJ.transform.FindChild("Lab_Number").GetComponent<UILabel>().MakePixelPerfect();

            UIEventListenerSM.Get(itemOBJ).onClick = OnClick;
            UIEventListenerSM.Get(itemOBJ).Count = i;

            m_ServerListOBJ.Add(itemOBJ);

            // 현재 시즌의 인덱스를 따로 저장해둔다.
            if (currentSeason == item.SeasonNum)
            {
                // Records the row holding the current season so it starts highlighted. If no row
                // matches, selectIndex keeps its earlier value.
                selectIndex = (short)(m_ServerListOBJ.Count - 1);
            }
        }
    }

    /// <summary>
    /// isChangeSeason and selectSeason must be set before ReStart, which runs last. If nothing was
    /// ever selected, selectIndex is still -1 and the season is not changed.
    /// </summary>
    private void ChangeSeasonStart()
    {
        if (selectIndex < 0)
            return;

        BiUtil.ClearPrefabs_ChangeServer();
        gamemanager.Instance.isChangeSeason = true;
        gamemanager.Instance.selectSeason = GetSeasonNum(selectIndex);
        gamemanager.Instance.ReStart();
    }

    private void SelectChanel(int selectObjIdx)
    {
        // All highlights are turned off first, so at most one row is lit afterwards.
        for (int i = 0; i < m_ServerListOBJ.Count; i++)
        {
            m_ServerListOBJ[i].transform.FindChild("BackgroundOn").gameObject.SetActive(false);
        }

        // With no selection, an index of -1 or no rows, every row stays unlit.
        if (selectIndex == -1 || selectObjIdx == -1 || m_ServerListOBJ.Count == 0)
        {
            return;
        }

        m_ServerListOBJ[selectObjIdx].transform.FindChild("BackgroundOn").gameObject.SetActive(true);
    }

    private void BtnSet()
    {
        Transform back = transform.FindChild("Btn_Back");
        UIEventListenerSM.Get(back.gameObject).onClick = OnClick;

        Transform entrance = transform.FindChild("Btn_Entrance");
        UIEventListenerSM.Get(entrance.gameObject).onClick = OnClick;
    }

    public override void Close()
    {
        // onClose runs at most once per assignment and is then cleared, so a second Close doesn't
        // fire it again.
        if (onClose != null)
        {
            onClose();
        }
        onClose = null;

        base.Close();
    }

    public override void OnClick(GameObject go)
    {
        // Count is read for every click but used only for SeasonList rows, where it is the row's
        // list index.
        short index = (short)UIEventListenerSM.Get(go).Count;

        switch (go.name)
        {
            case "Btn_Back":
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
            case "Btn_Entrance":
                {
                    ChangeSeasonStart();
                }
                break;
            case "SeasonList":
                {
                    Net.SeasonInfo item = m_seasonList[index];
                    selectIndex = index;
                    SelectChanel(index);
                }
                break;
        }
    }

    public override void OnRecivePacket(int packet)
    {
        if (Net.PacketGetSeasonListAns.getid() == packet)
        {
            // A current season at or above the serverInfo length is reset to 1 before the rows are
            // built.
            if (currentSeason >= NetDataManager.Instance.serverInfo.Length)
                currentSeason = 1;

            // The order matters: SetCurrentSeason highlights the selectIndex that SetSeason finds,
            // and SetSeason builds rows from the sorted list.
            GetListSort();
            SetSeason();
            SetCurrentSeason();
        }
    }
}
