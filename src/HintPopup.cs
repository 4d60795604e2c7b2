/*
 * Popup whose two buttons play a click sound and pass RESULT.CANCEL or RESULT.USE to Hide for the
 * caller to act on; entering and leaving play their own sounds.
 */
using Alpha;

/// <summary>
/// Offers a hint for 20 coins.
/// </summary>
public class HintPopup : APPopupHandler
{
    public enum RESULT
    {
        CANCEL,
        USE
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

    public void OnClickUse()
    {
        APSound.Play("click");
        Hide(RESULT.USE);
    }
}
