/*
 * Feedback prompt popup: it plays the show and hide sounds and closes with NO_THANKS or SURE, and
 * that answer reaches the opener through onClose.
 */
using Alpha;

/// <summary>
/// Offers to send feedback by mail.
/// </summary>
public class FeedbackPopup : APPopupHandler
{
    public enum RESULT
    {
        NO_THANKS,
        SURE
    }

    public override void OnWillEnter(object param)
    {
        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");
    }

    public void OnClickNoThanks()
    {
        APSound.Play("click");
        Hide(RESULT.NO_THANKS);
    }

    public void OnClickSure()
    {
        APSound.Play("click");
        Hide(RESULT.SURE);
    }
}
