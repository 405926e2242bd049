/*
 * Invite popup container that fills its message and button captions from localization ids and
 * reports through IsCloseEnable that it may not be closed.
 */
using UnityEngine;

public class DungeonInvitePopupUI : UIContainer
{
    
    public override void Init()
    {
        base.Init();
    }

    public override void OnTranslation()
    {
        gamemanager.Instance.LocalizeTextSet(transform, "LabelPanel/Text", 201235);
        gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/Cancle/Label", 100839);
        gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/OK/Label", 100032);
    }

    public override bool IsCloseEnable()
    {
        return false;
    }
}
