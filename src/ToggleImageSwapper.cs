/*
 * Mirrors a sibling Toggle's state onto an optional image and text. On enable it applies the
 * current state and starts listening, and on disable it stops. A null sprite hides the image for
 * that state, and a null or empty string clears the text.
 */
using UnityEngine;
using UnityEngine.UI;
using Alpha;

[RequireComponent(typeof(Toggle))]
public class ToggleImageSwapper : MonoBehaviour
{
	[SerializeField]
	private Image _targetImage;

	[SerializeField]
	private Sprite _onSprite;
	[SerializeField]
	private Sprite _offSprite;

	[SerializeField]
	private Text _targetText;

	[SerializeField]
	private string _onText;
	[SerializeField]
	private string _offText;

	private Toggle _toggleObject;

	private Toggle ToggleObject
	{
		get
		{
			if (_toggleObject == null)
				_toggleObject = GetComponent<Toggle> ();
			return _toggleObject;
		}
	}

	void OnEnable()
	{
		UpdateImage (ToggleObject.isOn);
		UpdateText (ToggleObject.isOn);
		// The listener is added on enable and removed on disable, so repeated enable cycles never
		// stack duplicate handlers.
		ToggleObject.onValueChanged.AddListener (OnValueChanged);
	}

	void OnDisable()
	{
		ToggleObject.onValueChanged.RemoveListener (OnValueChanged);
	}

	private void OnValueChanged(bool isOn)
	{
		UpdateImage (isOn);
		UpdateText (isOn);
	}

	private void UpdateImage(bool isOn)
	{
		if (_targetImage == null)
			return;

		if (isOn)
		{
			if (_onSprite == null)
			{
				_targetImage.gameObject.SetActive (false);
			}
			else
			{
				_targetImage.gameObject.SetActive (true);
				_targetImage.sprite = _onSprite;
			}
		}
		else
		{
			if (_offSprite == null)
			{
				_targetImage.gameObject.SetActive (false);
			}
			else
			{
				_targetImage.gameObject.SetActive (true);
				_targetImage.sprite = _offSprite;
			}
		}
	}

	private void UpdateText(bool isOn)
	{
		if (_targetText == null)
			return;

		if (isOn)
		{
			if (string.IsNullOrEmpty(_onText))
				_targetText.text = string.Empty;
			else
				_targetText.text = _onText;
		}
		else
		{
			if (string.IsNullOrEmpty(_offText))
				_targetText.text = string.Empty;
			else
				_targetText.text = _offText;
		}
	}
}
