using Alpha;

/// <summary>
/// Asks whether the player has fun; opening it marks that the rating question was asked.
/// </summary>
public class HavingFunPopup : APPopupHandler
{
    public enum RESULT
    {
        NOT_REALLY,
        LOVE_IT
    }

    public override void OnWillEnter(object param)
    {
        APSound.Play("popup_show");

        GameData.HasOpendRate = true;
        GameData.Save();
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");
    }

    public void OnClickNotReally()
    {
        APSound.Play("click");
        Hide(RESULT.NOT_REALLY);
    }

    public void OnClickLoveIt()
    {
        APSound.Play("click");
        Hide(RESULT.LOVE_IT);
    }
}
