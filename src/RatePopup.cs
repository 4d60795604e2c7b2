/*
 * Offers to rate the game and returns NO_THANKS or SURE to the caller. Leaving by any path marks
 * the game rated, so PlayPage.IsRateTime never asks again.
 */
using Alpha;
using UnityEngine;

public class RatePopup : APPopupHandler
{
    public enum RESULT
    {
        NO_THANKS,
        SURE
    }

    [SerializeField]
    private StoreButton _noThanksButton;

    [SerializeField]
    private StoreButton _sureButton;

    public override void OnWillEnter(object param)
    {
        _noThanksButton.IsEnable = true;
        _sureButton.IsEnable = true;

        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");

        // Set whatever the choice, so declining also stops future prompts.
        GameData.WasRated = true;
        GameData.Save();
    }

    public void OnClickNoThanks()
    {
        APSound.Play("click");

        _noThanksButton.IsEnable = false;
        _sureButton.IsEnable = false;

        Hide(RESULT.NO_THANKS);
    }

    public void OnClickSure()
    {
        APSound.Play("click");

        _noThanksButton.IsEnable = true;
        _sureButton.IsEnable = true;

        Hide(RESULT.SURE);
    }
}
