/*
 * Shows one limit-break material icon: SetData keeps the item and shows either the item texture or
 * the unknown marker, plus a "have/need" count that turns red when short. Tapping the icon opens a
 * large close-only dialog for the kept item, through the static OpenLimitBreakItemDialog, which
 * other code can also call.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// クラブハウスの素材アイコン(限界突破素材: 必要数と所持数).
/// </summary>
public class ClubHouseItemIcon : CMNBehaviour
{
	[SerializeField, DisplayName("アイテムがあるときに表示")]
	private GameObject m_ObjItem = null;
	[SerializeField, DisplayName("アイテムのテクスチャ")]
	private DWLoadTexture m_TextureItem = null;
	[SerializeField, DisplayName("必要数/所持数")]
	private CMNUILabel m_LabelNum = null;
	[SerializeField, DisplayName("Unknownのときに表示")]
	private GameObject m_ObjUnknown = null;

	private LimitBreakItem m_Item = null;

	/// <summary>
	/// 素材を設定する. item が null なら空欄にする.
	/// 所持数が必要数に足りないときは数字を赤で出す.
	/// </summary>
	public void SetData(LimitBreakItem item, int needNum, int haveNum)
	{
		m_Item = item;

		// A null item hides both the item and the unknown objects and returns before the label, so
		// the count shown stays as it was.
		if (item == null)
		{
			m_ObjItem.SafeActive(false);
			m_ObjUnknown.SafeActive(false);
			return;
		}

		m_ObjItem.SafeActive(!item.isUnknown);
		m_ObjUnknown.SafeActive(item.isUnknown);
		if (!item.isUnknown && m_TextureItem != null)
		{
			m_TextureItem.ChangeTexture(AppUtil.GetPathBreakLimitItemTexture(item.resource));
		}

		if (m_LabelNum != null)
		{
			m_LabelNum.SafeText(haveNum.ToString() + "/" + needNum.ToString());
			m_LabelNum.color = (haveNum < needNum) ? Color.red : Color.white;
		}
	}

	/// <summary>
	/// アイコンを押したら素材の説明を出す.
	/// </summary>
	public void OnClickIcon()
	{
		OpenLimitBreakItemDialog(m_Item);
	}

	/// <summary>
	/// 限界突破素材の説明ダイアログ(名前・説明・所持数).
	/// </summary>
	public static void OpenLimitBreakItemDialog(LimitBreakItem item)
	{
		if (item == null)
		{
			return;
		}

		GameObject parent = SceneBase.Instance.Panel2D();
		AppDialog dialog = AppDialog.GetDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eClose, "LimitBreakItemInfo", parent != null ? parent.transform : null);
		if (dialog == null)
		{
			return;
		}

		// Unknown materials get a fixed text and an empty description instead of their name and
		// count.
		if (item.isUnknown)
		{
			dialog.SetData(TextData.GetText("ClubHouse", 33008), string.Empty);
		}
		else
		{
			// {0} of the text is replaced by item.num, e.g. 5 gives the text with "5" in place.
			string num = CMNUtil.StrFormat(TextData.GetText("ClubHouse", 33017), new string[] { item.num.ToString() });
			dialog.SetData(item.name, item.description, num);
		}
		dialog.Open();
	}
}
