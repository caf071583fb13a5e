/*
 * Fills and handles a window that tells the player there is not enough space. SetData writes text
 * into a title label, a view label and three labels that the Link methods find at runtime. Each of
 * the three click handlers opens the same menu index with the same arguments through the current
 * AppScene.
 */
using ElveVia;
using UnityEngine;

public class GachaLackSpaceController : AppWindowBase
{
	[DisplayName("タイトル"), SerializeField]
	private CMNUILabel m_TitleLabel;
	[DisplayName("表示ラベル"), SerializeField]
	private CMNUILabel m_ViewLabel;
	private CMNUILabel m_SaleLabel;
	private CMNUILabel m_RebirthLabel;
	private CMNUILabel m_ExtensionLabel;

	/// <summary>
	/// The sale, rebirth and extension labels are not serialized, so the three Link methods must
	/// run before this call or these assignments fail on null references.
	/// </summary>
	public void SetData()
	{
		m_TitleLabel.text = TextData.GetText("Gacha", 50500);
		m_ViewLabel.text = TextData.GetText("Gacha", 50501);
		m_SaleLabel.text = TextData.GetText("Gacha", 50502);
		m_RebirthLabel.text = TextData.GetText("Gacha", 50503);
		m_ExtensionLabel.text = TextData.GetText("Gacha", 50504);
	}
	public void LinkSaleLabel(LinkPrefab.SendParam param)
	{
		// Takes the first CMNUILabel found on the linked object or any of its children.
		m_SaleLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
	}
	public void LinkRebirthLabel(LinkPrefab.SendParam param)
	{
		m_RebirthLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
	}
	public void LinkExtensionLabel(LinkPrefab.SendParam param)
	{
		m_ExtensionLabel = param.gmo.GetComponentInChildren<CMNUILabel>();
	}
	public void OnClickSale()
	{
		var scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(7, true, true);
	}
	public void OnClickRebirth()
	{
		var scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(7, true, true);
	}
	public void OnClickExtension()
	{
		var scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(7, true, true);
	}
}
