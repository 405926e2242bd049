/*
 * Shows the failure result of an underground dungeon run: the points and gold gained, and one slot
 * per copy of the single reward item reported in the prison result packet. Init hides the animated
 * panel, wires the buttons and collects the reward slots. The first Open then reveals the panel
 * and fills it from NetDataManager. The Result button resets the time scale, ends the dungeon game
 * state and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class UnderDungeonFailedPopupUI : UIContainer
{
    /// <summary>
    /// Set on the first Open so that later Open calls neither rebuild the rewards nor reach
    /// base.Open again.
    /// </summary>
    private bool AlreadyShowEffect;

    /// <summary>
    /// Reward slot objects, filled by SetBtn; ItemImageResetReward expects at least six of them.
    /// </summary>
    private List<GameObject> ItemListOBJ = new List<GameObject>();
    /// <summary>
    /// Holds one entry per awarded copy, so the same Item instance can appear several times.
    /// </summary>
    private List<Item> ItemList = new List<Item>();

    public UnderDungeonFailedPopupUI()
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

        transform.FindChild("AniPanel").gameObject.SetActive(true);

        RebuildReward();

        base.Open();
    }

    public override void OnTranslation()
    {
        transform.FindChild("AniPanel/Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(101016);
        transform.FindChild("AniPanel/Status/Lab_Damage").GetComponent<UILabel>().text = BiLocalization.Get(201253);
        transform.FindChild("AniPanel/Btn_Result/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);

        // Btn_Status is optional in the hierarchy, and the null check lets layouts without it
        // still load.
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

    private void RebuildReward()
    {
        Net.PacketPrisonResultAns packetPrisonResultAns = NetDataManager.Instance.packetPrisonResultAns;

        ItemList.Clear();

        Item item = null;
        
        // An item code that is not in the item table leaves item null, so no slots are filled and
        // all six show the empty icon.
        if(gamemanager.Instance.itemlist.ContainsKey(packetPrisonResultAns.itemCode))
        {
            item = gamemanager.Instance.itemlist[packetPrisonResultAns.itemCode];
        }

        if (item != null)
        {
            // For example, a known itemCode with itemCount 3 adds the same item three times and
            // fills slots 0 to 2; a count of 0 or less adds nothing.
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
        // All six slots are blanked first so that slots beyond the awarded count show the empty
        // icon.
        for (int i = 0; i < 6; i++)
        {
            ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
            ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;

            ItemListOBJ[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
        }

        for (int i = 0; i < ItemList.Count; i++)
        {
            // Copies beyond the number of slot objects are dropped.
            if (ItemListOBJ.Count <= i)
                break;

            // A null item or one with id 0 leaves its slot blank from the reset above.
            if (ItemList[i] == null || ItemList[i].id == 0)
                continue;

            UITexture texture = ItemListOBJ[i].transform.FindChild("Texture").GetComponent<UITexture>();
            texture.mainTexture = LoadTexture("Icon/" + ItemList[i].iconfilename);

            UISprite grade = ItemListOBJ[i].transform.FindChild("Grade").GetComponent<UISprite>();
            string text = string.Empty;

            text = ItemList[i].name;
            // Names longer than six characters are cut to six characters plus "..": "Longsword" (9
            // characters) becomes "Longsw..".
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
            // Sets the time scale back to 1 before the game state moves to End.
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
    /// Returning false refuses generic close requests; the Result button closes the popup directly
    /// through ClosePopUp.
    /// </summary>
    public override bool IsCloseEnable()
    {
        return false;
    }
}
