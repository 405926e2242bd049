/*
 * Serves as a row of an infinite scroll list inside the quest detail popup. On awake it finds the
 * current QuestDetailUI and routes the row's clicks to it. On data set it fills the row from the
 * quest list entry at index num, hides rows out of range, marks the selected row and may show a
 * "new" marker on the first row.
 */
using UnityEngine;

public class QuestListPanel : InfinityItemBase
{
    public QuestDetailUI _questgamestart;

    public override void OnAwake()
    {
        // Any exception from the lookup is swallowed, leaving the field null; the row then gets no
        // click handler and InfiniteItem_DataSet does nothing.
        try
        {
            _questgamestart = BiSingleton<UIMgr>.Instance.currentPopup as QuestDetailUI;

        }
        catch { }
        if (_questgamestart != null)
            UIEventListenerSM.Get(gameObject).onClick += _questgamestart.OnClick;
    }

    public override void InfiniteItem_DataSet(int num)
    {
        if (_questgamestart != null)
        {
            // Indexes outside 0 to Count-1 hide the row.
            if (_questgamestart.questList.Count <= num || num < 0)
            {
                gameObject.SetActive(false);
                return;
            }
            transform.localScale = Vector3.one;
            BiUtil.LayerChange(transform, LayerMask.LayerToName(_questgamestart.gameObject.layer));
            UIEventListenerSM.Get(gameObject).Count = num;
            transform.FindChild("BGPanel/new").GetComponent<UISprite>().alpha = 0;

            QuestData questinfo = DataLoader.m_QuestDataList.GetData(_questgamestart.questList[num].QuestCode);
            _questgamestart.QuestOBJInfoSet(gameObject, questinfo, _questgamestart.questList[num]);

            // A questSelectState of -1 puts the selection marker on the first row; otherwise it
            // goes on the row whose index equals questSelectState.
            if (_questgamestart.questSelectState == -1)
            {
                if (num == 0)
                    _questgamestart.SelectImagePosSet(gameObject);
            }
            else
            {
                if (num == _questgamestart.questSelectState)
                    _questgamestart.SelectImagePosSet(gameObject);
            }

            // The marker shows only on row 0 when isNextStage is false and the quest ID is above
            // the saved LastSuccess_QuestID, which defaults to 1000. For example, saved 1004 and
            // quest 1005 shows it.
            if (num == 0 && !_questgamestart.isNextStage)
            {
                int lastclearquestID = BiUtil.GetInt("LastSuccess_QuestID", 1000);

                if (questinfo.m_questID > lastclearquestID)
                {
                    transform.FindChild("BGPanel/new").GetComponent<UISprite>().alpha = 1;
                }
            }
        }
    }
}
