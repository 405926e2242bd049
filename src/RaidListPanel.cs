/*
 * Serves as a row of an infinite scroll list for the raid screen. On awake it finds Raid_GameStart
 * under the current popup and routes clicks to its DoingClick. On data set it fills the row from
 * questList at index num and marks the selected row.
 */
using UnityEngine;


public class RaidListPanel : InfinityItemBase
{
    public Raid_GameStart _raidgamestart;

    public override void OnAwake()
    {
        try
        {
            _raidgamestart = BiSingleton<UIMgr>.Instance.currentPopup.GetComponentInChildren<Raid_GameStart>();
        }
        catch { }
        if (_raidgamestart != null)
            UIEventListenerSM.Get(gameObject).onClick += _raidgamestart.DoingClick;
    }

    public override void InfiniteItem_DataSet(int num)
    {
        if (_raidgamestart != null)
        {
            // Indexes at or past the end return without hiding the row.
            if (_raidgamestart.questList.Count <= num)
            {
                return;
            }
            transform.localScale = Vector3.one;
            BiUtil.LayerChange(transform, LayerMask.LayerToName(_raidgamestart.gameObject.layer));
            UIEventListenerSM.Get(gameObject).Count = num;
            transform.FindChild("BGPanel/new").GetComponent<UISprite>().alpha = 0;

            QuestData questinfo = DataLoader.m_QuestDataList.GetData(_raidgamestart.questList[num].QuestCode);
            _raidgamestart.QuestOBJInfoSet(gameObject, questinfo, _raidgamestart.questList[num]);

            // A questSelectState of -1 marks the first row; otherwise the row whose index matches
            // is marked.
            if (_raidgamestart.questSelectState == -1)
            {
                if (num == 0)
                    _raidgamestart.SelectImagePosSet(gameObject);
            }
            else
            {
                if (num == _raidgamestart.questSelectState)
                    _raidgamestart.SelectImagePosSet(gameObject);
            }

            // The first raid row always shows the "new" marker, with no saved-quest check.
            if (num == 0)
            {
                transform.FindChild("BGPanel/new").GetComponent<UISprite>().alpha = 1;
            }
        }
    }
}
