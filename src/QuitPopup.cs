/*
 * Asks whether to leave the app: Quit locks both buttons and calls the native quit, while Play On
 * or the back key just hides the popup with a null result.
 */
using Alpha;
using PriveLio;
using UnityEngine;

public class QuitPopup : APPopupHandler
{
    [SerializeField]
    private StoreButton _quitButton;

    [SerializeField]
    private StoreButton _playOnButton;

    public override void OnWillEnter(object param)
    {
        _quitButton.IsEnable = true;
        _playOnButton.IsEnable = true;

        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            OnEscape();
    }

    public void OnClickQuit()
    {
        APSound.Play("click");

        // Both buttons stay disabled so no further tap lands while the app is quitting.
        _quitButton.IsEnable = false;
        _playOnButton.IsEnable = false;

        NativeInterface.ApplicationQuit();
    }

    public void OnClickPlayOn()
    {
        APSound.Play("click");

        _quitButton.IsEnable = true;
        _playOnButton.IsEnable = true;

        Hide(null);
    }

    private void OnEscape()
    {
        // The back key is ignored while the popup is animating in or out.
        if (IsPlayingAnimation)
            return;

        APSound.Play("click");
        Hide(null);
    }
}
