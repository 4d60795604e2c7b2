using Alpha;

/// <summary>
/// Offers an extra gear that fits the next axis for one star.
/// </summary>
public class ExtraGearPopup : APPopupHandler
{
    public enum RESULT
    {
        CANCEL,
        DO_IT
    }

    public override void OnWillEnter(object param)
    {
        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");
    }

    public void OnClickCancel()
    {
        APSound.Play("click");
        Hide(RESULT.CANCEL);
    }

    public void OnClickDoIt()
    {
        APSound.Play("click");
        Hide(RESULT.DO_IT);
    }
}
