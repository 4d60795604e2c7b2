/*
 * A recyclable list entry for one theme. ResetTheme binds it to a ToggleGroup and ThemeInfo, fills
 * its 32 and 40 gear previews and stores the select and buy callbacks. The owner then sets
 * IsEnabled and IsOn. IsEnabled switches between the unlocked look ("Use") and the locked look
 * (video progress or coin price). While the entry is on, Update spins both previews in opposite
 * directions. While it is enabled, UpdateUI reruns every second so the video button follows ad
 * availability.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PriveLio;

public class Theme : Alpha.APRecycleItem
{	
	[SerializeField]
	private Text _name;
	[SerializeField]
	private Text _buttonText;
	[SerializeField]
	private Button _button;
	[SerializeField]
	private Image _buttonIcon;
	[SerializeField]
	private Image _background;
	[SerializeField]
	private GameObject _tag;
	[SerializeField]
	private GameObject _cover;
	[SerializeField]
	private Image[] _gear32;
	[SerializeField]
	private Image[] _gear40;
	[SerializeField]
	private Sprite[] _bgs;
	[SerializeField]
	private Sprite[] _icons;

	private Toggle _themeToggle;
	private Action<Theme> _onBuy;
	private Action<Theme> _onSelected;

	public bool IsOn
	{
		get { return ThemeToggle.isOn; }
		set { ThemeToggle.isOn = value; }
	}

	/// <summary>
	/// The Toggle's interactable flag doubles as the unlocked state. _bgs holds three backgrounds:
	/// 0 for off, 1 for on, 2 for locked.
	/// </summary>
	public bool IsEnabled
	{
		get { return ThemeToggle.interactable; }
		set
		{
			ThemeToggle.interactable = value;
			_tag.SetActive (!ThemeToggle.interactable);
			_buttonIcon.gameObject.SetActive (!ThemeToggle.interactable);

			if (ThemeToggle.interactable)
			{
				_buttonText.text = "Use";
				_background.sprite = IsOn ? _bgs [1] : _bgs [0];
			}
			else 
			{
				if (Info.Method == ThemeInfo.METHOD.VIDEO)
				{
					_buttonIcon.sprite = _icons [0];
						// Example: 2 videos watched toward a Worth of 5 shows "2/5".
						_buttonText.text = string.Format ("{0}/{1}", GameData.GetThemeRewardCount (Info.Type), Info.Worth);
				}
				else if (Info.Method == ThemeInfo.METHOD.COIN)
				{
					_buttonIcon.sprite = _icons [1];
					_buttonText.text = Info.Worth.ToString ();
				}
				else if (Info.Method == ThemeInfo.METHOD.IAP)
				{
				}

				_background.sprite = _bgs [2];
			}

			UpdateUI ();
		}
	}
	private Toggle ThemeToggle
	{
		get
		{
			// Caches the Toggle on first use, so IsOn and IsEnabled work even before Awake-time
			// setup.
			if (_themeToggle == null)
				_themeToggle = GetComponent<Toggle> ();
			return _themeToggle;
		}
	}
	public ThemeInfo Info { get; private set; }

	void Update()
	{
		if (IsOn)
		{
			Spin (_gear32, 1.0f, 20);
			Spin (_gear40, 0.8f, -20);
		}
	}

	void OnEnable()
	{
		InvokeRepeating ("UpdateUI", 1.0f, 1.0f);
	}

	void OnDisable()
	{
		CancelInvoke ("UpdateUI");
	}

	/// <summary>
	/// Only locked video themes change here. With no video available, the button is disabled, the
	/// cover is shown and text and icon drop to 0.7 alpha.
	/// </summary>
	public void UpdateUI()
	{
		if (!ThemeToggle.interactable)
		{
			if (Info.Method == ThemeInfo.METHOD.VIDEO)
			{
				_buttonText.text = string.Format ("{0}/{1}", GameData.GetThemeRewardCount (Info.Type), Info.Worth);

				if (Context.AdManager.IsPossibleToShowVideo ())
				{
					_button.interactable = true;
					_cover.SetActive (false);
					_buttonText.color = Color.white;
					_buttonIcon.color = Color.white;
				}
				else
				{
					_button.interactable = false;
					_cover.SetActive (true);
					_buttonText.color = new Color (1, 1, 1, 0.7f);
					_buttonIcon.color = new Color (1, 1, 1, 0.7f);
				}	
			}
			else if (Info.Method == ThemeInfo.METHOD.COIN)
			{
			}
			else if (Info.Method == ThemeInfo.METHOD.IAP)
			{
			}


		}
	}

	public override void ReleaseItem()
	{
		base.ReleaseItem ();
		// ResetTheme registers with a group on every reuse, so release must unregister to keep
		// pooled entries out of the old group.
		ThemeToggle.group.UnregisterToggle (ThemeToggle);
	}

	public void ResetTheme(ToggleGroup tg, ThemeInfo ti, Action<Theme> onSelected, Action<Theme> onBuy)
	{
		tg.RegisterToggle (ThemeToggle);
		ThemeToggle.group = tg;
		Info = ti;
		_name.text = TrimName(Info.Type.ToString ());

		// GearInfos must hold entries for 32 and 40, since the results are used without a null
		// check.
		GearInfo gi32 = GameSetting.GetGearInfo (Info.GearInfos, 32);
		GearInfo gi40 = GameSetting.GetGearInfo (Info.GearInfos, 40);

		// The 32 preview uses the Fix sprites and the 40 preview the plain ones. Slot 3 is an
		// optional overlay, hidden when no sprite exists.
		_gear32 [0].sprite = gi32.FrontSpriteFix;
		_gear32 [1].sprite = gi32.BackSpriteFix;
		_gear32 [2].sprite = gi32.ShadowSpriteFix;
		if (gi32.OverSpriteFix != null)
		{
			_gear32 [3].gameObject.SetActive (true);
			_gear32 [3].sprite = gi32.OverSpriteFix;
		}
		else
			_gear32 [3].gameObject.SetActive (false);

		_gear40 [0].sprite = gi40.FrontSprite;
		_gear40 [1].sprite = gi40.BackSprite;
		_gear40 [2].sprite = gi40.ShadowSprite;
		if (gi40.OverSprite != null)
		{
			_gear40 [3].gameObject.SetActive (true);
			_gear40 [3].sprite = gi40.OverSprite;
		}
		else
			_gear40 [3].gameObject.SetActive (false);

		// default off
		ThemeToggle.isOn = false;

		_onBuy = onBuy;
		_onSelected = onSelected;
	}

	/// <summary>
	/// The select callback fires only when turning on. Turning off just restores the unlocked or
	/// locked background.
	/// </summary>
	public void OnValueChanged()
	{
		if (IsOn)
		{
			_background.sprite = _bgs [1];

			if (_onSelected != null)
				_onSelected (this);
		}
		else
			_background.sprite = ThemeToggle.interactable ? _bgs [0] : _bgs [2];

	}

	public void OnClickBuy()
	{
		if (_onBuy != null)
			_onBuy (this);
	}

	/// <summary>
	/// Keeps letters and digits, uppercases only a letter at index 0, lowercases the rest, turns
	/// underscores and spaces into spaces and drops everything else. Example: "STEAM_PUNK" gives
	/// "Steam punk".
	/// </summary>
	private string TrimName(string source)
	{
		string name = string.Empty;

		for (int i = 0; i < source.Length; ++i)
		{
			if (source [i] >= '0' && source [i] <= '9' ||
				source [i] >= 'a' && source [i] <= 'z' ||
				source [i] >= 'A' && source [i] <= 'Z')
			{
				if (i == 0)
					name += source [i].ToString ().ToUpper ();
				else
					name += source [i].ToString ().ToLower ();
			}
			else if (source [i] == '_')
				name += " ";
			else if (source [i] == ' ')
				name += " ";
		}

		return name;
	}

	/// <summary>
	/// The angle is read from the first image and applied to all layers so they stay aligned. The
	/// ratios 1.0 and 0.8 give 20 and -16 degrees per second, and 0.8 equals 32/40. A negative
	/// result such as -6 is written as 354.
	/// </summary>
	private void Spin(Image[] gear, float ratio, float speed)
	{
		speed *= ratio;

		float angle = (gear [0].rectTransform.eulerAngles.z + (speed * Time.deltaTime)) % 360.0f;
		for (int i = 0; i < gear.Length; ++i)
		{
			if (angle < 0)
				gear [i].rectTransform.rotation = Quaternion.Euler (0, 0, angle + 360);
			else
				gear [i].rectTransform.rotation = Quaternion.Euler (0, 0, angle);
		}
	}
}
