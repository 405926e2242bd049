/// <summary>
/// A popup that adds a Cancel button. When it is closed without any button being pressed, it
/// reports Button.Close instead of OK, and it marks the event as sent so the base Close does not
/// also report OK.
/// </summary>
public class OkCanclePopupUI : OkPopupUI
{
    public override void OnClick(UnityEngine.GameObject go)
    {
        switch (go.name)
        {
            case "Cancle":
                SendEvent(Button.Cancle);
                break;
        }
        base.OnClick(go);
    }

    public override void Close()
    {
        if (mSendEvent == false)
        {
            if (okPopUpClickOn != null)
                okPopUpClickOn(Button.Close);
            mSendEvent = true;
        }

        base.Close();
    }

}
