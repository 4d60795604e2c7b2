/*
 * Runs the store popup. On entry it plays a sound and refreshes the coin count, button states,
 * reward cooldown text and weekend deal visibility, then repeats that refresh every second until
 * leaving. Clicking an item either plays a rewarded video, gated by a ten-minute cooldown kept in
 * GameData.LastRewardTime, or asks UncleBill to buy a shop item and grants coins or the adfree
 * wallet item by id. Coin grants go through BuyCoin, which credits the wallet only when the effect
 * lands. While _loading is shown it marks a pending ad or purchase, and Escape is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using PriveLio;
using PriveLio.Store;
using Alpha;

public class StorePopup : APPopupHandler
{
	[SerializeField]
	private StoreButton _adfreeButton;
	[SerializeField]
	private StoreButton _rewardButton;
	[SerializeField]
	private Text _coinCount;
	[SerializeField]
	private Text _rewardText;
	[SerializeField]
	private LoadingText _loadingText;
	[SerializeField]
	private RectTransform _contents;
	[SerializeField]
	private GameObject _weekend;
	[SerializeField]
	private GameObject _loading;
	[SerializeField]
	private GameObject _blocker;
	[SerializeField]
	private RectTransform _hintIcon;
	[SerializeField]
	private RectTransform _effectRoot;
	[SerializeField]
	private RectTransform _effectTarget;
	[SerializeField]
	private RectTransform[] _effectStarts;

	public override void OnWillEnter(object param)
	{			
		APSound.Play ("popup_show");
		UpdateUI ();
		// The method is invoked by name, so renaming UpdateUI silently stops the timer.
		// OnWillLeave cancels it.
		InvokeRepeating ("UpdateUI", 1.0f, 1.0f);
	}

	public override void OnWillLeave()
	{
		APSound.Play ("popup_hide");
		CancelInvoke ("UpdateUI");
	}

	public override void OnDidEnter(object param)
	{
		// Resets the contents offset on every entry, so the popup always opens at the same
		// position.
		_contents.anchoredPosition = Vector2.zero;
	}

	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
			OnEscape ();
	}

	public void OnClickClose()
	{
		APSound.Play ("click");
		Hide ();
	}

	public void OnClickItem(string id)
	{
		APSound.Play ("click");

		if (id == "reward")
		{
			// If the cooldown is running or no video is available, the click only plays the sound.
			if (IsReadyReward ())
			{
				ShowLoading ("Loading");

				Context.AdManager.ShowVideo ("store", (complete) => {
					if (complete)
					{
						UpdateUI ();
						// _effectStarts is indexed per item: 0 reward, 1 weekend, 2 to 6 the coin
						// packs. The array therefore needs at least seven entries.
						BuyCoin(_effectStarts[0].position, 10, "video_store");

						// The cooldown restarts only on a completed video. An aborted one leaves
						// the reward ready.
						GameData.LastRewardTime = DateTime.Now;
						GameData.Save();
					}

					HideLoading ();
				});
			}
		}
		else
		{
			// The id from the button must match a shop item id, because the result is used without
			// a null check.
			ShopItem item = Context.UncleBill.GetShopItemByID (id);
			ShowLoading ("Purchasing");
			UncleBill.AskForBuy (item.GetPriceID(), item.consumable, (success) => {

				if (success)
				{
					// The weekend bundle grants 500 coins plus adfree, and adfree alone grants
					// only the wallet item. A successful purchase of any other id grants nothing
					// here.
					if (id == "weekend")
					{
						BuyCoin(_effectStarts[1].position, 500, "iap");

						Wallet.Gain("adfree", 1, "iap");
						Wallet.Save();

						// remove ad
						Context.AdManager.Stop();
					}
					else if (id == "adfree")
					{
						Wallet.Gain("adfree", 1, "iap");
						Wallet.Save();

						// remove ad
						Context.AdManager.Stop();
					}
					else if (id == "coin56")
					{
						BuyCoin(_effectStarts[2].position, 56, "iap");
					}
					else if (id == "coin117")
					{
						BuyCoin(_effectStarts[3].position, 117, "iap");
					}
					else if (id == "coin246")
					{
						BuyCoin(_effectStarts[4].position, 246, "iap");
					}
					else if (id == "coin403")
					{
						BuyCoin(_effectStarts[5].position, 403, "iap");
					}
					else if (id == "coin840")
					{
						BuyCoin(_effectStarts[6].position, 840, "iap");
					}
				}

				// Runs for failed purchases too, so the loading overlay never stays up after the
				// callback.
				HideLoading ();
			});
		}
	}


	/// <summary>
	/// Flies a tail effect from startPosition and credits coinCount coins when it lands; _blocker
	/// stops input until the effect finishes.
	/// </summary>
	private void BuyCoin(Vector3 startPosition, int coinCount, string from)
	{
		HintTail item = APPool.GetItem<HintTail> ("HintTail", _effectRoot);
		item.RT.localScale = Vector3.one;
		item.RT.position = startPosition;

		_blocker.SetActive (true);

		// Coins are credited and saved in the first callback, when the tail lands. The second
		// callback only releases _blocker.
		item.Shoot (_effectTarget.position, () => {
			Wallet.Gain("coin", coinCount, from);
			Wallet.Save();

			HighlightHint();
			UpdateUI();
		}, () => {
			_blocker.SetActive (false);
		});

		APSound.Play ("purchase");
	}

	public void OnClickRestore()
	{
		APSound.Play ("click");
		ShowLoading ("Restore");
		UncleBill.RestoreAllPurchases ((ids) => {

			// A null id list is treated as a failed restore. Otherwise only non-consumable items
			// are considered, and of those only adfree is granted back.
			if (ids == null)
			{
				HideLoading ();
				return;
			}

			for (int i=0; i<ids.Length; ++i)
			{
				ShopItem item = Context.UncleBill.GetShopItemByID (ids [i]);

				if (item == null || item.consumable)
					continue;

				if (item.id == "adfree")
				{
					Wallet.Gain ("adfree", 1, "restore");
					Wallet.Save ();

					UpdateUI();
				}
			}

			HideLoading ();
		});
	}

	private void ShowLoading(string message)
	{
		_loadingText.Message = message;
		_loading.SetActive (true);
	}

	private void HideLoading()
	{
		_loading.SetActive (false);
	}

	private void UpdateUI()
	{
		_coinCount.text = Wallet.GetItemCount ("coin").ToString ();
		// The adfree button stays enabled only while the wallet holds no adfree item.
		_adfreeButton.IsEnable = Wallet.GetItemCount ("adfree") == 0;
		_rewardButton.IsEnable = IsReadyReward ();

		if (_rewardButton.IsEnable)
			_rewardText.text = "Watch AD";
		else
		{
			TimeSpan diff = DateTime.Now.Subtract (GameData.LastRewardTime);
			// Example: the last reward was 3m20s ago, so until is 6m40s and the text reads "06:40
			// Left". Minutes are capped at 99 to stay two digits. If the cooldown is over but no
			// video is available, the text reads "Watch AD" while the button stays disabled.
			TimeSpan until = new TimeSpan (0, 10, 0) - diff;

			if (until.TotalSeconds > 0)
				_rewardText.text = string.Format ("{0:D2}:{1:D2} Left", (int)Mathf.Min (99, (float)until.TotalMinutes), until.Seconds);
			else
				_rewardText.text = "Watch AD";
		}

		DayOfWeek dayOfWeek = DateTime.Now.DayOfWeek;
		// Sunday and Saturday are the weekend-deal days.
		_weekend.SetActive (dayOfWeek == DayOfWeek.Sunday || dayOfWeek == DayOfWeek.Saturday);
	}

	private void HighlightHint()
	{
		_hintIcon.gameObject.SetActive (true);

		// Scales the icon to full size and back (two yoyo loops), then hides it again.
		_hintIcon.DOScale (Vector3.one, 0.2f).SetEase (Ease.OutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(()=>{
			_hintIcon.gameObject.SetActive(false);
		});

		APSound.Play ("coin");
	}

	private void OnEscape()
	{
		if (IsPlayingAnimation)
			return;

		// 구매 다이얼로그가 떠있을 때에는 escape 막아 놓기
		if (_loading.activeSelf)
			return;

		APSound.Play ("click");
		Hide (null);
	}

	private bool IsReadyReward()
	{
		// Ready again once the ten-minute cooldown from the last reward is over.
		return Context.AdManager.IsPossibleToShowVideo () && DateTime.Now.Subtract (GameData.LastRewardTime).TotalMinutes >= 10;
	}

	/// <summary>
	/// The name matches the message WeekendTimer sends to its listener, so the weekend deal
	/// visibility refreshes when the day changes.
	/// </summary>
	private void OnChangeWeekend(bool isWeekend)
	{
		UpdateUI ();
	}
}
