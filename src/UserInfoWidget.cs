/*
 * Shows three currency amounts, each write-only property writing one value to a plain label and a
 * zero-padded shadow label; Enable and Disable show or hide the whole widget by toggling its
 * GameObject.
 */
using UnityEngine;

public class UserInfoWidget : WindowBase
{
	#region 定義

	[SerializeField, DisplayName("ゲーム内通貨")]
	private UILabel m_LabelGameMoney;
	[SerializeField, DisplayName("ゲーム内通貨(影)")]
	private UILabel m_LabelShadowGameMoney;

	[SerializeField, DisplayName("課金通貨")]
	private UILabel m_LabelRealMoney;
	[SerializeField, DisplayName("課金通貨(影)")]
	private UILabel m_LabelShadowRealMoney;

	[SerializeField, DisplayName("交換用通貨")]
	private UILabel m_LabelExchangeMoney;
	[SerializeField, DisplayName("交換用通貨(影)")]
	private UILabel m_LabelShadowExchangeMoney;

	#endregion

	#region プロパティ

	public int GameMoney
	{
		set
		{
			m_LabelGameMoney.SafeText(value.ToString());
			// D9 pads to at least nine digits: 1234 becomes 000001234.
			m_LabelShadowGameMoney.SafeText(string.Format("{0:D9}", value));
		}
	}

	public int RealMoney
	{
		set
		{
			m_LabelRealMoney.SafeText(value.ToString());
			// Six digits here, so 1234 becomes 001234.
			m_LabelShadowRealMoney.SafeText(string.Format("{0:D6}", value));
		}
	}

	public int ExchangeMoney
	{
		set
		{
			m_LabelExchangeMoney.SafeText(value.ToString());
			m_LabelShadowExchangeMoney.SafeText(string.Format("{0:D6}", value));
		}
	}

	#endregion


	public void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}
}
