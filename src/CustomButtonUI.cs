/*
 * Adds a "Wait" button that reports Button.Wait to the OK/cancel popup.
 */
using UnityEngine;

class CustomButtonUI : OkCanclePopupUI
{
    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Wait":
                SendEvent(Button.Wait);
                break;
        }
        base.OnClick(go);
    }
}
