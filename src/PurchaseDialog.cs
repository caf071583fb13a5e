/*
 * Builds and drives a purchase confirmation dialog. CreateDialog instantiates the prefab, adds a
 * dimmed background and creates the buttons for the chosen EDialogType, and it leaves presses
 * blocked until OnOpen runs. SetData writes up to four item rows and a total row from a
 * PurchaseValue array. A click blocks further presses, reports YES, NO or CLOSE through
 * ButtonFunction and closes the window. Buttons are created once from link prefabs that
 * AwakeLinkPrefab registers by name, and they are reused after that.
 */
using UnityEngine;
using System;
using System.ComponentModel;
using System.Collections;

/// <summary>
/// One dialog row: message labels the row, value1 is shown in the main column and summed into the
/// total, and value2 is shown only when SetData gets a second value type.
/// </summary>
public class PurchaseValue
{
	public string	message;	// メッセージ
	public int		value1;		// 値１
	public int		value2;		// 値２
}

/// <summary>
/// PR:購入ダイアログ.
/// </summary>
public class PurchaseDialog : WindowBase
{
	// 定数
	public	const	int YES		= 1;	// YES
	/// <summary>
	/// These codes, with YES above, are what ButtonFunction receives from the No, Close and Yes
	/// click handlers.
	/// </summary>
	public	const	int NO		= 0;	// NO
	public	const	int CLOSE	= 2;	// CLOSE

	// 購入ダイアログの種類
	public enum EDialogType
	{
		eOk,
		eYesNo,
		eYesNoClose,
		/// <summary>
		/// eEtc has no case in CreateButton or SetButtonText, so those methods create, show or
		/// relabel no buttons for it.
		/// </summary>
		eEtc,
	}

	[SerializeField][DisplayName("タイトル")] CMNUILabel m_LabelTitle;
	/// <summary>
	/// Each row group has a message, a value and a second-value label, and SetData fills the groups
	/// from row 4 upward.
	/// </summary>
	[SerializeField][DisplayName("メッセージ"), BeginGroup("メッセージ1")]	private CMNUILabel m_LabelMessage1;
	[SerializeField][DisplayName("個数")]						private CMNUILabel m_LabelValue1;
	[SerializeField][DisplayName("個数2"), EndGroup]			private CMNUILabel m_SecondValue1;
	[SerializeField][DisplayName("メッセージ"), BeginGroup("メッセージ2")]	private CMNUILabel m_LabelMessage2;
	[SerializeField][DisplayName("個数")]						private CMNUILabel m_LabelValue2;
	[SerializeField][DisplayName("個数2"), EndGroup]			private CMNUILabel m_SecondValue2;
	[SerializeField][DisplayName("メッセージ"), BeginGroup("メッセージ3")]	private CMNUILabel m_LabelMessage3;
	[SerializeField][DisplayName("個数")]						private CMNUILabel m_LabelValue3;
	[SerializeField][DisplayName("個数2"), EndGroup]			private CMNUILabel m_SecondValue3;
	[SerializeField][DisplayName("メッセージ"), BeginGroup("メッセージ4")]	private CMNUILabel m_LabelMessage4;
	[SerializeField][DisplayName("個数")]						private CMNUILabel m_LabelValue4;
	[SerializeField][DisplayName("個数2"), EndGroup]			private CMNUILabel m_SecondValue4;
	[SerializeField][DisplayName("メッセージ"), BeginGroup("合計")]	private CMNUILabel m_LabelTotal;
	[SerializeField][DisplayName("個数")]						private CMNUILabel m_LabelTotalValue;
	[SerializeField][DisplayName("個数2"), EndGroup]			private CMNUILabel m_SecondTotalValue;
	[SerializeField][DisplayName("注意文ラベル")]				private CMNUILabel m_LabelMessageNotice;
	[SerializeField][DisplayName("ボタン親")]			private GameObject		m_ButtonParent;
	[SerializeField][DisplayName("閉じるボタン親")]		private GameObject		m_CloseButtonParent;

	/// <summary>
	/// Invoked once per accepted click, before Close; when it is null a click only closes the
	/// dialog.
	/// </summary>
	private Action<int>		m_ButtonFunction;
	private EDialogType		m_DialogType	= EDialogType.eOk;
	/// <summary>
	/// The button objects are created lazily by CreateButton and kept, so a button stays null until
	/// a type that uses it is requested.
	/// </summary>
	private GameObject		m_ObjButtonCenter;
	private GameObject		m_ObjButtonLeft;
	private GameObject		m_ObjButtonRight;
	private GameObject		m_ObjButtonClose;
	/// <summary>
	/// Maps prefab name to LinkPrefab; GetLinkPrefab reads it.
	/// </summary>
	private Hashtable		m_LinkPrefab	= new Hashtable();
	private PurchaseDialog	m_Resources		= null;

	/// <summary>
	/// Every click handler checks this flag. CreateDialog and SetData clear it, OnOpen sets it, and
	/// the first accepted click clears it again, so repeated clicks are ignored.
	/// </summary>
	private	bool			m_ButtonPushEnable	= true;

	// 注意文章
	public string MessageNotice
	{
		// The getter tolerates a missing label, but the setter calls SafeText on the field
		// directly.
		get { return m_LabelMessageNotice != null ? m_LabelMessageNotice.text : string.Empty; }
		set { m_LabelMessageNotice.SafeText(value); }
	}

	// ボタンファンクション
	public Action<int> ButtonFunction { set { m_ButtonFunction = value; } }

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		// Clears only the row and total labels; the title and notice keep their text.
		m_LabelMessage1.SafeText(string.Empty);
		m_LabelValue1.SafeText(string.Empty);
		m_SecondValue1.SafeText(string.Empty);

		m_LabelMessage2.SafeText(string.Empty);
		m_LabelValue2.SafeText(string.Empty);
		m_SecondValue2.SafeText(string.Empty);

		m_LabelMessage3.SafeText(string.Empty);
		m_LabelValue3.SafeText(string.Empty);
		m_SecondValue3.SafeText(string.Empty);

		m_LabelMessage4.SafeText(string.Empty);
		m_LabelValue4.SafeText(string.Empty);
		m_SecondValue4.SafeText(string.Empty);

		m_LabelTotal.SafeText(string.Empty);
		m_LabelTotalValue.SafeText(string.Empty);
		m_SecondTotalValue.SafeText(string.Empty);
	}

	/// <summary>
	/// 購入内容をセット
	/// </summary>
	public void SetData(string _title, PurchaseValue[] _value, AppDefine.EValueType _valueType, AppDefine.EValueType _secondValueType = AppDefine.EValueType.None)
	{
		m_LabelTitle.SafeText(_title);

		// This unit suffix is appended to value1 and to the total, and it is empty when _valueType
		// is None.
		string sValue = (_valueType == AppDefine.EValueType.None) ? string.Empty : AppUtil.GetValueName((int)_valueType);
		// There is one slot per element, and a slot stays null when no second type is given; those
		// nulls are what the second-value labels receive.
		string[] sValue2 = new string[_value.Length];
		if (_secondValueType != AppDefine.EValueType.None)
		{
			for (int i = 0; i < _value.Length; ++i)
			{
				// The second column is the GetType prefix, then value2, then the unit name, so a
				// type other than Cosmo, Manny or Crystal gets no prefix.
				sValue2[i] = GetType(_secondValueType) + _value[i].value2.ToString() + AppUtil.GetValueName((int)_secondValueType);
			}
		}

		// 全て初期化
		Init();

		// Init has already cleared the rows, so text from an earlier call does not remain. Rows
		// are bottom-aligned and the last element only names the total row: with 3 elements,
		// element 0 goes to row 3, element 1 to row 4 and element 2 to the total. Other lengths
		// leave every row blank, but the total value is still written.
		switch (_value.Length)
		{
		case 5:
			{
				// 値1
				m_LabelMessage1.SafeText(_value[0].message);
				m_LabelValue1.SafeText(_value[0].value1.ToString() + sValue);
				m_SecondValue1.SafeText(sValue2[0]);

				// 値2
				m_LabelMessage2.SafeText(_value[1].message);
				m_LabelValue2.SafeText(_value[1].value1.ToString() + sValue);
				m_SecondValue2.SafeText(sValue2[1]);

				// 値3
				m_LabelMessage3.SafeText(_value[2].message);
				m_LabelValue3.SafeText(_value[2].value1.ToString() + sValue);
				m_SecondValue3.SafeText(sValue2[2]);

				// 値4
				m_LabelMessage4.SafeText(_value[3].message);
				m_LabelValue4.SafeText(_value[3].value1.ToString() + sValue);
				m_SecondValue4.SafeText(sValue2[3]);

				// 合計表記
				m_LabelTotal.SafeText(_value[4].message);
				break;
			}
		case 4:
			{
				// 値1
				m_LabelMessage2.SafeText(_value[0].message);
				m_LabelValue2.SafeText(_value[0].value1.ToString() + sValue);
				m_SecondValue2.SafeText(sValue2[0]);

				// 値2
				m_LabelMessage3.SafeText(_value[1].message);
				m_LabelValue3.SafeText(_value[1].value1.ToString() + sValue);
				m_SecondValue3.SafeText(sValue2[1]);

				// 値3
				m_LabelMessage4.SafeText(_value[2].message);
				m_LabelValue4.SafeText(_value[2].value1.ToString() + sValue);
				m_SecondValue4.SafeText(sValue2[2]);

				// 合計表記
				m_LabelTotal.SafeText(_value[3].message);
				break;
			}
		case 3:
			{
				// 値1
				m_LabelMessage3.SafeText(_value[0].message);
				m_LabelValue3.SafeText(_value[0].value1.ToString() + sValue);
				m_SecondValue3.SafeText(sValue2[0]);

				// 値2
				m_LabelMessage4.SafeText(_value[1].message);
				m_LabelValue4.SafeText(_value[1].value1.ToString() + sValue);
				m_SecondValue4.SafeText(sValue2[1]);

				// 合計表記
				m_LabelTotal.SafeText(_value[2].message);
				break;
			}
		case 2:
			{
				// 値1
				m_LabelMessage4.SafeText(_value[0].message);
				m_LabelValue4.SafeText(_value[0].value1.ToString() + sValue);
				m_SecondValue4.SafeText(sValue2[0]);

				// 合計表記
				m_LabelTotal.SafeText(_value[1].message);
				break;
			}
		}

		// 合計
		m_LabelTotalValue.SafeText(GetTotal(_value).ToString() + sValue);

		// 何も注意文を入れたくない場合は空文字を入れる
		m_LabelMessageNotice.SafeText(string.Empty);

		// Presses stay blocked until OnOpen runs, so calling this on a dialog that is already open
		// leaves its buttons unresponsive.
		SetButtonActive(false, true);
	}

	public void SetDataNotice(string _title, PurchaseValue[] _value, AppDefine.EValueType _valueType, string _messNotice)
	{
		// No second value type is passed on, and the notice is written after SetData, which clears
		// it.
		SetData(_title, _value, _valueType);

		m_LabelMessageNotice.SafeText(_messNotice);
	}

	/// <summary>
	/// ボタンテキストを変更
	/// </summary>
	public void SetButtonText(string button1Text, string button2Text = null)
	{
		// eOk puts button1Text on the center button. Both Yes/No types put button1Text on the left
		// and button2Text, which is null when omitted, on the right. The close button is never
		// relabeled.
		switch (m_DialogType)
		{
			case PurchaseDialog.EDialogType.eOk:
				if (m_ObjButtonCenter != null)
				{
					CMNUILabel label = m_ObjButtonCenter.GetComponentInChildren<CMNUILabel>();
					if (label != null)
					{
						label.SafeText(button1Text);
					}
				}
				break;
			case PurchaseDialog.EDialogType.eYesNo:
			case PurchaseDialog.EDialogType.eYesNoClose:
				if (m_ObjButtonLeft != null)
				{
					CMNUILabel label = m_ObjButtonLeft.GetComponentInChildren<CMNUILabel>();
					if (label != null)
					{
						label.SafeText(button1Text);
					}
				}
				if (m_ObjButtonRight != null)
				{
					CMNUILabel label = m_ObjButtonRight.GetComponentInChildren<CMNUILabel>();
					if (label != null)
					{
						label.SafeText(button2Text);
					}
				}
				break;
		}

	}

	/// <summary>
	/// ボタンの押下状態とあたり判定をセット
	/// </summary>
	public void SetButtonActive(bool pushEnable, bool boxEnable)
	{
		// ボタンの押下状態変更
		m_ButtonPushEnable = pushEnable;

		// ボタンのあたり判定
		if (m_ObjButtonCenter != null)
		{
			// Colliders are switched on every button object that exists, hidden ones included; the
			// push flag alone decides whether a click is handled.
			BoxCollider collider = m_ObjButtonCenter.GetComponent<BoxCollider>();
			if (collider != null)
			{
				collider.enabled = boxEnable;
			}
		}
		if (m_ObjButtonLeft != null)
		{
			BoxCollider collider = m_ObjButtonLeft.GetComponent<BoxCollider>();
			if (collider != null)
			{
				collider.enabled = boxEnable;
			}
		}
		if (m_ObjButtonRight != null)
		{
			BoxCollider collider = m_ObjButtonRight.GetComponent<BoxCollider>();
			if (collider != null)
			{
				collider.enabled = boxEnable;
			}
		}
		if (m_ObjButtonClose != null)
		{
			BoxCollider collider = m_ObjButtonClose.GetComponent<BoxCollider>();
			if (collider != null)
			{
				collider.enabled = boxEnable;
			}
		}
	}

	/// <summary>
	/// ダイアログビルド
	/// </summary>
	public static PurchaseDialog CreateDialog(EDialogType type, string name, Transform trans = null)
	{
		// Stays null, and null is returned, when the prefab fails to load, fails to instantiate or
		// has no PurchaseDialog component.
		PurchaseDialog dialog   = null;

		// ダイアログを作成
		string prefabPath = "Prefabs/Dialog/[Dialog]Purchase";
		var obj	= CMNResources.Load(prefabPath) as GameObject;
		if (obj != null)
		{
			GameObject instantiate = Instantiate(obj) as GameObject;
			if (instantiate != null)
			{
				// A null trans leaves the instance at the scene root. The instance and the
				// background copy the parent's layer only when a parent is given.
				instantiate.transform.parent	= trans;
				instantiate.name				= name;
				if (trans != null)
				{
					instantiate.SetLayer(trans.gameObject.layer);
				}
				// ウインドウ管理クラスを取得
				dialog = instantiate.GetComponent<PurchaseDialog>();
				if (dialog != null)
				{
					// 背景
					var bg = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
					if (trans != null)
					{
						bg.SetLayer(trans.gameObject.layer);
					}
					dialog.BackGround		= bg;
					// リソース
					dialog.m_Resources		= obj.GetComponent<PurchaseDialog>();
				}
			}
		}
		if (dialog != null)
		{
			// The type is stored before the buttons are built so that SetButtonText later picks
			// the matching buttons. Presses start blocked, and OnOpen, installed as OpenFunction,
			// unblocks them.
			dialog.m_DialogType			= type;
			// ダイアログによって出現するボタンとテキストが変わる
			dialog.CreateButton(type);
			// ボタンの押下状態を初期化
			dialog.SetButtonActive(false, true);
			// 開くときに呼ばれる関数をセット
			dialog.OpenFunction			= dialog.OnOpen;
		}

		// スタック管理のために返す
		return dialog;
	}

	/// <summary>
	/// ボタン生成
	/// </summary>
	public void CreateButton(EDialogType type)
	{
		// Each case creates any missing buttons from the registered link prefabs and reuses
		// existing ones, then shows only that type's buttons. An unregistered name makes
		// GetLinkPrefab return null, and the Create call then fails.
		switch (type)
		{
			case EDialogType.eOk:
				if (m_ObjButtonCenter == null)
				{
					m_ObjButtonCenter = GetLinkPrefab("CmnButtonDecide").Create();
				}
				m_ObjButtonCenter.SetActive(true);
				if (m_ObjButtonLeft != null)
				{
					m_ObjButtonLeft.SetActive(false);
				}
				if (m_ObjButtonRight != null)
				{
					m_ObjButtonRight.SetActive(false);
				}
				if (m_ObjButtonClose != null)
				{
					m_ObjButtonClose.SetActive(false);
				}
				break;
			case EDialogType.eYesNo:
				if (m_ObjButtonCenter != null)
				{
					m_ObjButtonCenter.SetActive(false);
				}
				if (m_ObjButtonLeft == null)
				{
					m_ObjButtonLeft = GetLinkPrefab("CmnButtonYes").Create();
				}
				m_ObjButtonLeft.SetActive(true);
				if (m_ObjButtonRight == null)
				{
					m_ObjButtonRight = GetLinkPrefab("CmnButtonNo").Create();
				}
				m_ObjButtonRight.SetActive(true);
				if (m_ObjButtonClose != null)
				{
					m_ObjButtonClose.SetActive(false);
				}
				break;
			// This type shows the close button next to Yes and No.
			case EDialogType.eYesNoClose:
				if (m_ObjButtonCenter != null)
				{
					m_ObjButtonCenter.SetActive(false);
				}
				if (m_ObjButtonLeft == null)
				{
					m_ObjButtonLeft = GetLinkPrefab("CmnButtonYes").Create();
				}
				m_ObjButtonLeft.SetActive(true);
				if (m_ObjButtonRight == null)
				{
					m_ObjButtonRight = GetLinkPrefab("CmnButtonNo").Create();
				}
				m_ObjButtonRight.SetActive(true);
				if (m_ObjButtonClose == null)
				{
					m_ObjButtonClose = GetLinkPrefab("CmnButtonClose").Create();
				}
				m_ObjButtonClose.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// ダイアログを開いたとき
	/// </summary>
	public void OnOpen()
	{
		// This is the only step that lets clicks through after CreateDialog or SetData blocked
		// them.
		m_ButtonPushEnable = true;
	}

	/// <summary>
	/// Okボタンを押した
	/// </summary>
	public void OnClickButtonYes()
	{
		// The flag and colliders are switched off before the callback, so clicks during the
		// callback or closing are ignored; the callback then gets YES before Close runs.
		if (m_ButtonPushEnable)
		{
			// ボタンを押した後はあたり判定だけはずして閉じるときに見た目もOFFにする
			SetButtonActive(false, false);

			if (m_ButtonFunction != null)
			{
				m_ButtonFunction(YES);
			}
			Close(false);
		}
	}

	/// <summary>
	/// Cancelボタンを押した
	/// </summary>
	public void OnClickButtonNo()
	{
		if (m_ButtonPushEnable)
		{
			// ボタンを押した後はあたり判定だけはずして閉じるときに見た目もOFFにする
			SetButtonActive(false, false);

			if (m_ButtonFunction != null)
			{
				m_ButtonFunction(NO);
			}
			Close(false);
		}
	}

	/// <summary>
	/// 閉じるボタンを押した
	/// </summary>
	public void OnClickButtonClose()
	{
		if (m_ButtonPushEnable)
		{
			// ボタンを押した後はあたり判定だけはずして閉じるときに見た目もOFFにする
			SetButtonActive(false, false);

			if (m_ButtonFunction != null)
			{
				m_ButtonFunction(CLOSE);
			}
			Close(false);
		}
	}

	/// <summary>
	/// リンクしているプレハブを登録
	/// </summary>
	private void AwakeLinkPrefab(LinkPrefab link)
	{
		// A second link with the same prefab name replaces the first.
		m_LinkPrefab[link.GetPrefabName()] = link;
	}

	/// <summary>
	/// リンクしているプレハブを取得
	/// </summary>
	public LinkPrefab GetLinkPrefab(string prefabName)
	{
		// The Hashtable returns null for an unknown key and the as cast keeps it null, so the
		// caller gets null rather than an exception.
		return m_LinkPrefab[prefabName] as LinkPrefab;
	}
	/// <summary>
	/// ExpとかAuraとか文字を取得
	/// </summary>
	public string GetType(AppDefine.EValueType _type)
	{
        // Only Cosmo, Manny and Crystal get text from the Param table; every other type, including
        // None, gives an empty string.
        string sValue = string.Empty;
		switch (_type)
		{
		case AppDefine.EValueType.Cosmo:	sValue = ElveVia.TextData.GetText("Param", 300003);	break; 
		case AppDefine.EValueType.Manny:	sValue = ElveVia.TextData.GetText("Param", 300000);	break; 
		case AppDefine.EValueType.Crystal:	sValue = ElveVia.TextData.GetText("Param", 300001);	break; 
		}
		return sValue;
	}
	/// <summary>
	/// 合計値を取得
	/// </summary>
	public int	GetTotal(PurchaseValue[] _value)
	{
		// Sums value1 of every element, including the last element, which names the total row. For
		// example, 100, 250 and 0 give 350, and an empty array gives 0.
		int iSum = 0;
		for (int i = 0; i < _value.Length; ++i)
		{
			iSum += _value[i].value1;
		}
		return iSum;
	}
}
