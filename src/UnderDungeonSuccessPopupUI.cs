/*
 * Shows the success result of an underground dungeon run, playing an effect before it reveals the
 * same rewards as the failure popup: points, gold and copies of one reward item from
 * NetDataManager's prison result packet. The first Open starts a chain of coroutines: a one-second
 * delay, then the SuccessEffect object for five seconds, then the result panel is shown and filled
 * by RebuildReward one second later. Init must run first because it hides the panel and collects
 * the reward slots that RebuildReward writes. The Result button restores the time scale, ends the
 * dungeon game state and closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class UnderDungeonSuccessPopupUI : UIContainer
{
    /// <summary>
    /// Guards Open so the effect chain starts only once, even if Open is called again while it
    /// runs.
    /// </summary>
    private bool AlreadyShowEffect;

    private List<GameObject> ItemListOBJ = new List<GameObject>();
    private List<Item> ItemList = new List<Item>();

    public UnderDungeonSuccessPopupUI()
    {
    }

    public override void Init()
    {
        AlreadyShowEffect = false;

        transform.FindChild("AniPanel").gameObject.SetActive(false);

        SetBtn();

        BiSingleton<SoundManager>.Instance.Play(6005, null);
    }

    public override void Open()
    {
        if (AlreadyShowEffect)
        {
            return;
        }

        AlreadyShowEffect = true;

        // Effect
        StartCoroutine(EffectDelay());

        // base.Open runs right away; the rewards appear about seven seconds later, once the
        // coroutine chain finishes.
        base.Open();
    }

    public override void OnTranslation()
    {
        transform.FindChild("AniPanel/Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(201252);
        transform.FindChild("AniPanel/Status/Lab_Damage").GetComponent<UILabel>().text = BiLocalization.Get(201253);
        transform.FindChild("AniPanel/Btn_Result/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);

        if (transform.FindChild("AniPanel/Btn_Status/Label") != null)
            transform.FindChild("AniPanel/Btn_Status/Label").GetComponent<UILabel>().text = BiLocalization.Get(201388);
    }

    private void SetBtn()
    {
        GameObject obj;

        obj = transform.FindChild("AniPanel/Btn_Result").gameObject;
        UIEventListenerSM.Get(obj.gameObject).onClick = this.OnClick;

        if (transform.FindChild("AniPanel/Btn_Status") != null)
        {
            obj = transform.FindChild("AniPanel/Btn_Status").gameObject;
            UIEventListenerSM.Get(obj.gameObject).onClick = this.OnClick;
        }

        // Item
        obj = transform.FindChild("AniPanel/Item").gameObject;
        ItemListOBJ = SetChildBtnList(obj, "Item");
    }

    // Effect
    private IEnumerator EffectDelay()
    {
        // WaitForSeconds counts scaled time, so all these delays stretch or stall with
        // Time.timeScale, and the chain stops if this object is disabled or destroyed.
        yield return new WaitForSeconds(1.0f);

        StartCoroutine(EffectStart());
    }

    private IEnumerator EffectStart()
    {
        // The effect is loaded from Resources by path and instantiated as a separate object with
        // no parent, not as a child of this popup.
        GameObject instance = Instantiate(Resources.Load("UIItem/SuccessEffect")) as GameObject;

        yield return new WaitForSeconds(5.0f);

        // Starting EffectEnd runs its body up to its first yield at once, so the panel is shown in
        // the same frame the effect is destroyed.
        StartCoroutine(EffectEnd());

        Destroy(instance);
    }

    private IEnumerator EffectEnd()
    {
        // For its first second the panel shows whatever count labels and slots it already held,
        // since RebuildReward runs only after the wait.
        transform.FindChild("AniPanel").gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        RebuildReward();
    }

    private void RebuildReward()
    {
        Net.PacketPrisonResultAns packetPrisonResultAns = NetDataManager.Instance.packetPrisonResultAns;

        ItemList.Clear();

        Item item = null;
        
        if(gamemanager.Instance.itemlist.ContainsKey(packetPrisonResultAns.itemCode))
        {
            item = gamemanager.Instance.itemlist[packetPrisonResultAns.itemCode];
        }

        if (item != null)
        {
            // For example, itemCount 2 with a known itemCode puts the same item in slots 0 and 1;
            // an unknown code or a count of 0 leaves every slot empty.
            for (int i = 0; i < packetPrisonResultAns.itemCount; i++)
            {
                ItemList.Add(item);
            }
        }

        UILabel labelmoral = transform.FindChild("AniPanel/Status/Count/Lab_Count0").GetComponent<UILabel>();
        UILabel labelmoney = transform.FindChild("AniPanel/Status/Count/Lab_Count1").GetComponent<UILabel>();

        labelmoral.text = packetPrisonResultAns.GainDungeonPoint.ToString();
        labelmoney.text = packetPrisonResultAns.GainGold.ToString();

        ItemImageResetReward();
    }

    private void ItemImageResetReward()
    {
        // Indexes 0 to 5 directly, so at least six slot objects must exist; the reset also clears
        // slots that earlier data filled.
        for (int i = 0; i < 6; i++)
        {
            ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
            ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;

            ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
        }

        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemListOBJ.Count <= i)
                break;

            if (ItemList[i] == null || ItemList[i].id == 0)
                continue;

            UITexture texture = ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>();
            texture.mainTexture = LoadTexture("Icon/" + ItemList[i].iconfilename);

            UISprite grade = ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>();
            string text = string.Empty;

            text = ItemList[i].name;
            // For example, "Sapphire" (8 characters) is shown as "Sapphi..".
            if (text.Length > 6)
            {
                string limitString = text.Substring(0, 6) + "..";
                ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = limitString;
            }
            else
            {
                ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = text;
            }

            grade.spriteName = gamemanager.Instance.GetSpriteNameByGrade(ItemList[i].grade);
        }
    }

    // Event
    public override void OnClick(GameObject go)
    {
        int iCount = UIEventListenerSM.Get(go).Count;

        if (go.name == "Btn_Result")
        {
            gamemanager.Instance.OnTimeScale(1.0f, true);

            DungeonManager.SetGameState(E_GAME_STATE.End);

            BiSingleton<UIMgr>.Instance.ClosePopUp(this);
        }
        else if (go.name == "Btn_Status")
        {
            StatsUI pStatsUI = BiSingleton<UIMgr>.Instance.OpenPopupPopup("Stats") as StatsUI;
        }
        else if (go.name == "Item")
        {
        }
    }

    /// <summary>
    /// Generic close requests are refused; the Result button closes this popup only after setting
    /// the game state to End.
    /// </summary>
    public override bool IsCloseEnable()
    {
        return false;
    }
}
