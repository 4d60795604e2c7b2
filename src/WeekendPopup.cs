/*
 * Weekend bundle popup. Purchase asks UncleBill for the "weekend" shop item and, on success,
 * grants 500 coins and the adfree item, saves, plays a sound and closes. While _loading shows a
 * purchase is pending, and Escape is ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using Alpha;
using PriveLio.Store;
using PriveLio;

public class WeekendPopup : APPopupHandler
{
	[SerializeField]
	private GameObject _loading;

	public override void OnWillEnter (object param)
	{
		APSound.Play ("popup_show");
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

	public void OnClickPurchase()
	{
		ShopItem item = Context.UncleBill.GetShopItemByID ("weekend");
		_loading.SetActive (true);

		UncleBill.AskForBuy (item.GetPriceID (), item.consumable, (success) => {

			if (success)
			{
				Wallet.Gain ("coin", 500, "weekend");
				Wallet.Gain ("adfree", 1, "weekend");
				Wallet.Save ();
				
				APSound.Play ("purchase");
				Hide ();
			}

			// Cleared on failure too, which also re-allows Escape.
			_loading.SetActive (false);
		});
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
}
