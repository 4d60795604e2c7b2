/*
 * Wraps a Button so enabling or disabling it also shows or hides a cover and tints its optional
 * texts and icon.
 */
using Alpha;
using PriveLio;
using UnityEngine;
using UnityEngine.UI;

public class StoreButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _text;

    [SerializeField]
    private Text _text2;

    [SerializeField]
    private GameObject _cover;

    public bool IsEnable
    {
        get
        {
            // The button's interactable flag is the only stored state; the visuals follow it in
            // the setter.
            return _button.interactable;
        }
        set
        {
            _button.interactable = value;
            
            if (_button.interactable)
            {
                _cover.SetActive(false);

                if (_text != null)
                    _text.color = Color.white;

                if (_text2 != null)
                    _text2.color = Color.white;

                if (_icon != null)
                    _icon.color = Color.white;
            }
            else
            {
                // Disabled look: cover shown, and texts and icon drawn white at 70% alpha. The
                // optional text and icon fields are null-checked, the cover is not.
                _cover.SetActive(true);

                if (_text != null)
                    _text.color = new Color(1f, 1f, 1f, 0.7f);

                if (_text2 != null)
                    _text2.color = new Color(1f, 1f, 1f, 0.7f);

                if (_icon != null)
                    _icon.color = new Color(1f, 1f, 1f, 0.7f);
            }
        }
    }
}
