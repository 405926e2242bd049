/*
 * Lobby screen UI. Init hooks drag events on the RotatePanel child, and OnDrag forwards those
 * drags to a LobbyRotation that turns the displayed character. Drags are ignored in tutorial mode.
 * OnTranslation fills some lobby labels with localized text by numeric id and clears the rest.
 * Init must run before any drag can reach OnDrag.
 */
using System.Collections.Generic;
using UnityEngine;

internal class LobbyUI : GameUI
{
    /// <summary>
    /// Cached in Init. Its drag listener is the source of the "GameObject" case in OnDrag.
    /// </summary>
    private GameObject RotatePanel;

    /// <summary>
    /// Found lazily on the first drag through the object named "Rotation_Pivot". If the lookup
    /// fails, it is tried again on the next drag.
    /// </summary>
    private LobbyRotation lobby;
    private static Dictionary<string, int> qv;

    public override void Init()
    {
        RotatePanel = transform.FindChild("RotatePanel/GameObject").gameObject;
        // Each Init call adds another handler with +=.
        UIEventListenerSM.Get(RotatePanel).onDrag += OnDrag;

        base.Init();
    }

    public override void OnDrag(GameObject go, Vector2 delta)
    {
        switch (go.name)
        {
            // Matches the name of the RotatePanel child, which is "GameObject".
            case "GameObject":
                {
                    if (TutorialManager.Instance.bTutorialMode == false)
                    {
                        if (lobby == null)
                        {
                            lobby = GameObject.Find("Rotation_Pivot").GetComponent<LobbyRotation>();
                        }

                        // Unity's bool conversion is false both for null and for a destroyed
                        // component.
                        if (lobby)
                        {
                            lobby.DragCharacter(delta);
                        }

                    }
                    break;
                }

            default:
                break;
        }

        // The base handler runs for every drag, whichever case matched.
        base.OnDrag(go, delta);
    }

    public override void OnTranslation()
    {
        // The base texts are applied first so the assignments below override them.
        base.OnTranslation();

        // Every path must exist under this UI, or GetComponent on a null child throws. Labels set
        // to string.Empty are cleared, and the others receive localized text.
        transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Info").GetComponent<UILabel>().text = BiLocalization.Get(201302);
        transform.FindChild("Top_Left/Ani_0/MyClan/Label/Lab_Info2").GetComponent<UILabel>().text = BiLocalization.Get(201303);
        transform.FindChild("Top/Ani_0/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Top_Right/Ani_0/Btn_Chat/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Top_Right/Ani_0/Btn_Friend/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Top_Right/Ani_0/Btn_Setting/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Left/Ani_0/Btn_Mail/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Left/Ani_0/Btn_Attend/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Left/Ani_0/Btn_Achieve/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Left/Ani_0/Btn_Illust/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Right/Ani_0/Btn_WorldBoss/Label0").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Right/Ani_0/Btn_WorldBoss/Label1").GetComponent<UILabel>().text = BiLocalization.Get(201307);
        transform.FindChild("Right/Ani_0/Btn_LevelTraning/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Right/Ani_0/Btn_DailyCubic/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Bot_Left/Ani_2/Btn_Town/Label").GetComponent<UILabel>().text = BiLocalization.Get(100275);
        transform.FindChild("Bot_Right/Ani_2/Btn_Menu/Lab_Menu").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Bot_Right/Ani_2/Btn_Request/Label").GetComponent<UILabel>().text = BiLocalization.Get(101015);
        transform.FindChild("Bot_Right/Ani_2/Btn_Challenge/Label").GetComponent<UILabel>().text = BiLocalization.Get(100899);
        transform.FindChild("Bot_Right/Ani_2/Btn_Hero/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Bot_Right/Ani_2/Btn_Partner/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Bot_Right/Ani_2/Btn_Forge/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Bot_Right/Ani_2/Btn_Shop/Label").GetComponent<UILabel>().text = string.Empty;
        transform.FindChild("Bot_Right/Ani_2/Btn_Hollow/Label").GetComponent<UILabel>().text = string.Empty;
    }

    private void Update()
    {
    }
}
