/*
 * Day reward cell with a background that reflects both flags, a check mark for a claimed reward
 * and a separate effect object.
 */
using Alpha;
using UnityEngine;
using UnityEngine.UI;

public class SpecialDayReward : DayReward
{
    [SerializeField]
    private Image _bg;

    [SerializeField]
    private GameObject _check;

    [SerializeField]
    private GameObject _effect;

    [SerializeField]
    private Sprite[] _bgSprites;

    private bool _isReceived;

    private bool _isToday;

    public override bool IsReceived
    {
        get
        {
            return _isReceived;
        }
        set
        {
            _isReceived = value;

            // IsReceived and IsToday share one background: sprite 1 if either holds.
            if (_isReceived || _isToday)
            {
                _bg.sprite = _bgSprites[1];
            }
            else
            {
                _bg.sprite = _bgSprites[0];
            }

            _check.SetActive(IsReceived);
        }
    }

    public override bool IsToday
    {
        get
        {
            return _isToday;
        }
        set
        {
            _isToday = value;

            // Both setters look at both flags, so the order in which they are set does not change
            // the sprite. Example: IsToday true and IsReceived false give sprite 1 with no check.
            // Only IsReceived toggles the check.
            if (_isToday || _isReceived)
            {
                _bg.sprite = _bgSprites[1];
            }
            else
            {
                _bg.sprite = _bgSprites[0];
            }
        }
    }

    public override void ShowEffect()
    {
        _effect.SetActive(true);
    }
}
