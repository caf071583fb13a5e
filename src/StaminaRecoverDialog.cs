/*
 * Shows the current stamina, the price of the stamina shop item and the crystals held, and buys
 * that item through the shop API to recover stamina. Dialogs are cached by prefab name in a static
 * dictionary and removed from it when destroyed. SetData stores a close callback and opens the
 * dialog. Every closing path goes through CloseDialog, which calls that callback at most once.
 * m_ButtonPushEnable blocks both buttons while a purchase request is waiting for its response.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElveVia;
using Cosmicball;

/// <summary>
/// スタミナ回復ダイアログ. スタミナのショップ商品(StaminaData.shop_item)をクリスタルで買って回復する.
/// 閉じるときに SetData で受け取ったデリゲートを呼ぶ(表示元のウィンドウが無くなっている場合があるため).
/// </summary>
public class StaminaRecoverDialog : WindowBase
{
	// 名前ごとに作ったダイアログ
	private static Dictionary<string, StaminaRecoverDialog> m_AllDialog = new Dictionary<string, StaminaRecoverDialog>();

	[SerializeField, DisplayName("現在のスタミナ")]
	private CMNUILabel m_LabelStamina = null;
	[SerializeField, DisplayName("必要クリスタル")]
	private CMNUILabel m_LabelPrice = null;
	[SerializeField, DisplayName("所持クリスタル")]
	private CMNUILabel m_LabelHave = null;
	[SerializeField, DisplayName("回復ボタン")]
	private CmnButton m_ButtonRecover = null;

	private Action m_FuncClose = null;
	private bool m_ButtonPushEnable = true;

	/// <summary>
	/// ダイアログを取得する. 同じ名前で作ったものがあればそれを使う.
	/// </summary>
	public static StaminaRecoverDialog GetDialog(string name, Transform parent)
	{
		StaminaRecoverDialog dialog = null;
		// Under Unity's null comparison, a cached dialog whose object was destroyed counts as
		// null, so a new one is loaded.
		if (m_AllDialog.TryGetValue(name, out dialog) && dialog != null)
		{
			return dialog;
		}

		GameObject prefab = CMNResources.Load("Prefabs/Dialog/" + name) as GameObject;
		if (prefab == null)
		{
			return null;
		}
		GameObject obj = (GameObject)Instantiate(prefab);
		// The object is named after the cache key, and OnDestroy uses that name to find its entry.
		obj.name = name;
		obj.transform.parent = parent;
		obj.transform.localScale = Vector3.one;
		if (parent != null)
		{
			obj.SetLayer(parent.gameObject.layer);
		}

		dialog = obj.GetComponent<StaminaRecoverDialog>();
		if (dialog != null)
		{
			dialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
			m_AllDialog[name] = dialog;
		}
		return dialog;
	}

	public void OnDestroy()
	{
		// The entry is removed only if it still points at this instance, so a newer dialog under
		// the same name stays cached.
		if (m_AllDialog.ContainsKey(gameObject.name) && m_AllDialog[gameObject.name] == this)
		{
			m_AllDialog.Remove(gameObject.name);
		}
	}

	/// <summary>
	/// 前回の状態を消す.
	/// </summary>
	public void Reset()
	{
		// Clears the stored callback and unblocks the buttons, ready for a cached dialog to be
		// reused.
		m_FuncClose = null;
		m_ButtonPushEnable = true;
	}

	/// <summary>
	/// 今のスタミナと回復の料金を表示して開く.
	/// </summary>
	public void SetData(Action funcClose)
	{
		m_FuncClose = funcClose;

		StaminaData stamina = RuntimeData.Stamina;
		ShopStoreProduct product = stamina.shop_item;

		m_LabelStamina.SafeText(stamina.stamina.ToString() + "/" + stamina.stamina_max.ToString());
		m_LabelPrice.SafeText(string.Format("{0:#,0}", product.price));
		m_LabelHave.SafeText(string.Format("{0:#,0}", product.has_num));

		if (m_ButtonRecover != null)
		{
			// Enabled only when the crystals cover the price and stamina is below its maximum. For
			// example, 30/30 stamina disables it even with enough crystals.
			if (product.has_num >= product.price && stamina.stamina < stamina.stamina_max)
			{
				m_ButtonRecover.Enable();
			}
			else
			{
				m_ButtonRecover.Disable();
			}
		}

		Open();
	}

	/// <summary>
	/// [UI Button] クリスタルで回復する.
	/// </summary>
	public void OnClickButtonRecover()
	{
		if (!m_ButtonPushEnable)
		{
			return;
		}

		ShopStoreProduct product = RuntimeData.Stamina.shop_item;
		// Checked again at click time. If the crystals are short, this dialog closes and the
		// shortage dialog opens instead.
		if (product.has_num < product.price)
		{
			CloseDialog();
			AppUtil.OpenDialogShortOfRealMoney();
			return;
		}

		// Set before the request so repeated taps send no second purchase, and input stays locked
		// until the response arrives.
		m_ButtonPushEnable = false;
		SceneBase.Instance.LockInput();

		RequestData_ShopBuyProduct requestData = new RequestData_ShopBuyProduct();
		requestData.shop_schedule_id = product.shop_schedule_id;
		requestData.shop_payment_id = product.shop_payment_id;
		requestData.buy_num = 1;
		requestData.shop_type = 2;	// アイテムショップ
		HttpRequestManager.Request(HttpRequestDefine.SHOP_BUY_PRODUCT, requestData, ResponseShopBuyProduct);
	}

	private void ResponseShopBuyProduct(HttpMsgPackRequest response)
	{
		// Unlocking comes first, so the early returns below never leave input locked or the
		// buttons blocked.
		SceneBase.Instance.UnLockInput();
		m_ButtonPushEnable = true;

		if (!response.isSuccess)
		{
			return;
		}

		ResponseData_ShopBuyProduct responseData = response.GetResponseData<ResponseData_ShopBuyProduct>();
		if (responseData == null)
		{
			return;
		}
		CMNDebug.Log("成功 shop/BuyProduct");

		// メンテナンス中は何も変えずに閉じる.
		if (!string.IsNullOrEmpty(responseData.maintenance_text))
		{
			CloseDialog();
			AppUtil.OpenDialogShopMaintenance(responseData.maintenance_text);
			return;
		}

		// The earlier crystal total is kept to work out the spend. For example, 500 before and 450
		// after tracks 50.
		int beforeReal = RuntimeData.RealMoney;
		RuntimeData.GameMoney = responseData.user_data.game_money;
		RuntimeData.RealMoney = responseData.vmoney_data.vmoney_total;
		RuntimeData.ExchangeMoney = responseData.user_data.exchange_money;
		if (responseData.user_data.stamina_data != null)
		{
			// Stamina is replaced only when the response includes it. Otherwise the old value
			// stays.
			RuntimeData.Stamina = responseData.user_data.stamina_data;
		}

		if (AppSystem.Instance != null && AppSystem.Instance.CheckMasterMode() && beforeReal > RuntimeData.RealMoney)
		{
			MetapsAnalyticsScript.TrackSpend("crystal", "StaminaRecover", beforeReal - RuntimeData.RealMoney);
		}

		SEPlayer.PlayOneShot("se_011_condition_heal", 1f, 1f);
		CloseDialog();
	}

	/// <summary>
	/// [UI Button] 閉じる
	/// </summary>
	public void OnClickButtonClose()
	{
		if (!m_ButtonPushEnable)
		{
			return;
		}
		CloseDialog();
	}

	private void CloseDialog()
	{
		Close(false);
		// The callback is cleared before it runs, so a second close cannot call it again.
		Action func = m_FuncClose;
		m_FuncClose = null;
		if (func != null)
		{
			func();
		}
	}
}
