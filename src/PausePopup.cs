/*
 * Pause popup whose two buttons play a click sound and pass RESULT.RESUME or RESULT.LEAVE to Hide
 * for the caller to act on; entering and leaving play their own sounds.
 */
using Alpha;

/// <summary>
/// Pause menu: resume the level or leave it.
/// </summary>
public class PausePopup : APPopupHandler
{
    public enum RESULT
    {
        RESUME,
        LEAVE
    }

    public override void OnWillEnter(object param)
    {
        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");
    }

    public void OnClickResume()
    {
        APSound.Play("click");
        Hide(RESULT.RESUME);
    }

    public void OnClickLeave()
    {
        APSound.Play("click");
        Hide(RESULT.LEAVE);
    }
}
