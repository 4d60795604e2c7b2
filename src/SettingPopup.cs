using Alpha;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors the sound, notification and snap settings in toggles, applies each change right away and
/// saves game data on leave. It returns NONE when closed, or THEME to have the caller open the
/// theme screen.
/// </summary>
public class SettingPopup : APPopupHandler
{
    public enum RESULT
    {
        NONE,
        THEME
    }

    [SerializeField]
    private Toggle _bgmToggle;

    [SerializeField]
    private Toggle _sfxToggle;

    [SerializeField]
    private Toggle _notifyToggle;

    [SerializeField]
    private Toggle _snapToggle;

    public override void OnWillEnter(object param)
    {
        _bgmToggle.isOn = APSound.EnableBGM;
        _sfxToggle.isOn = APSound.EnableSFX;
        _notifyToggle.isOn = APLNManager.IsEnabled;

        _snapToggle.isOn = GameData.SnapEnabled;

        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        GameData.Save();

        APSound.Play("popup_hide");
    }

    private void Update()
    {
        // back key 계산
        if (Input.GetKeyUp(KeyCode.Escape))
            OnEscape();
    }

    public void OnClickClose()
    {
        APSound.Play("click");

        Hide(RESULT.NONE);
    }

    public void OnClickBGM()
    {
        // Returns early when the toggle already matches the setting, so no change or click sound
        // happens. Turning music on restarts "bgm".
        if (APSound.EnableBGM == _bgmToggle.isOn)
            return;

        APSound.EnableBGM = _bgmToggle.isOn;

        if (APSound.EnableBGM)
        {
            APSound.PlayBGM("bgm");
        }
        
        APSound.Play("click");
    }

    public void OnClickSFX()
    {
        if (APSound.EnableSFX == _sfxToggle.isOn)
            return;

        APSound.EnableSFX = _sfxToggle.isOn;

        APSound.Play("click");
    }

    public void OnClickNotify()
    {
        if (APLNManager.IsEnabled == _notifyToggle.isOn)
            return;

        APLNManager.IsEnabled = _notifyToggle.isOn;

        APSound.Play("click");
    }

    public void OnClickSnap()
    {
        // Has no equality guard, so every call plays the click; the value is saved by
        // GameData.Save in OnWillLeave.
        GameData.SnapEnabled = _snapToggle.isOn;

        APSound.Play("click");
    }

    public void OnClickSupport()
    {
        APSound.Play("click");

        Director.SendFeedback();
    }

    public void OnClickTheme()
    {
        APSound.Play("click");

        Hide(RESULT.THEME);
    }

    public void OnClickPrivacyPolicy()
    {
        APSound.Play("click");

        Application.OpenURL("http://www.privelio.com/privacy-policy/");
    }

	private void OnEscape()
    {
        if (IsPlayingAnimation)
            return;

        APSound.Play("click");
        Hide(RESULT.NONE);
    }
}
