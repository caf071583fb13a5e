/*
 * Fills and lays out a dialog that lists regulation rules, shows violated ones in red, and shows a
 * team's units. ReceiveLinkPrefab and ReceiveLinkPrefab_Helper collect unit gadgets and helper
 * markers as linked prefabs arrive. SetData then writes the texts, assigns units to those gadgets
 * by index, loads a reference copy of the dialog prefab into m_Resources and calls CalcSize.
 * CalcSize first calls Reset, which copies the reference prefab's sizes and positions back onto
 * this instance. It then grows or shrinks the background, frame, scroll view and scroll bar by how
 * much taller the printed labels are than one line, clamped to m_MaxWindowSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmnRegulationViolation : WindowBase
{
#region
	[SerializeField]
	[DisplayName("ダイアログタイトル")]
	private CMNUILabel m_LabelTitle;

	[DisplayName("メッセージ")]
	[SerializeField]
	private CMNUILabel m_LabelMessage;

	[DisplayName("レギュレーション")]
	[SerializeField]
	private CMNUILabel m_LabelRegulation;

	[SerializeField]
	[DisplayName("スクロールビュー")]
	private CMNUIScrollView m_ScrollView;

	[SerializeField]
	[DisplayName("初期ウィンドウ位置")]
	int m_FrameSize = 36;

	
	[DisplayName("最大ウィンドウサイズ")]
	[SerializeField]
	private int m_MaxWindowSize = 600;

	[SerializeField]
	[DisplayName("背景")]
	private UISprite m_BG;

	[SerializeField]
	[DisplayName("フレーム")]
	private UISprite m_Frame;

	[SerializeField]
	[DisplayName("ボタン親")]
	private GameObject m_ButtonClose;

	[SerializeField]
	[DisplayName("ユニット親")]
	private GameObject m_ObjUnit;

	/// <summary>
	/// Component on the loaded dialog prefab whose layout Reset uses as the baseline; it must be
	/// set before Reset or CalcSize run, and SetData sets it before calling CalcSize.
	/// </summary>
	CmnRegulationViolation m_Resources;
	/// <summary>
	/// Unit gadgets kept in ascending Number order; SetData fills them by slot index.
	/// </summary>
	List<UnitGadget> m_ListUnitItem = new List<UnitGadget>(); 
	/// <summary>
	/// Helper markers in the order they arrived, indexed in step with m_ListUnitItem.
	/// </summary>
	List<GameObject> m_ListHelperObj = new List<GameObject>();
	float m_UnitPosY;
#endregion

	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// The close button prefab only gets its caption; every other linked prefab is treated as a
		// possible unit slot.
		if (param.gmo.name == "BtnClose")
		{
			CMNUILabel m_LabelTitle = param.gmo.GetComponentInChildren<CMNUILabel>();
			m_LabelTitle.SafeText(ElveVia.TextData.GetText("System", 10105));
		}
		else
		{
			// A prefab without a UnitGadget adds nothing, but the list is still sorted again.
			UnitGadget m_UnitItem = param.gmo.GetComponentInChildren<UnitGadget>();
			if (m_UnitItem != null)
			{
				m_UnitItem.Number = param.number;
				m_ListUnitItem.Add(m_UnitItem);
			}

			if (m_ListUnitItem.Count > 0)
			{
				// Sorting after every arrival keeps ascending Number order whatever order the
				// prefabs link in, e.g. numbers arriving as 2, 0, 1 end as 0, 1, 2.
				m_ListUnitItem.Sort((UnitGadget a, UnitGadget b) => {
					return a.Number - b.Number;
				});
			}
		}
	}

	public void ReceiveLinkPrefab_Helper(LinkPrefab.SendParam param)
	{
		// Hidden until SetData shows it for the slot that holds the helper unit.
		param.gmo.SafeActive(false);
		m_ListHelperObj.Add(param.gmo);
	}

	public void SetData(Cosmicball.RegulationData[] _regulation, Cosmicball.TeamData _team, int[] _violationIds = null)
	{
		m_LabelTitle.SafeText(ElveVia.TextData.GetText("SingleMode", 90221));
		m_LabelMessage.SafeText(ElveVia.TextData.GetText("SingleMode", 90222));

		string regulationText = string.Empty;
		// With violation ids each rule line is built here; without them the shared formatter
		// produces the whole text.
		if (_violationIds != null && _violationIds.Length > 0)
		{
			for(int i = 0; i < _regulation.Length; i++)
			{
				// Each rule is appended once: a match appends it wrapped in red and white color
				// tags and breaks, otherwise it is appended plain when the last id is checked.
				// With rule seqs 1, 2, 3 and ids {2}, only the second line is red.
				for(int j = 0; j < _violationIds.Length; j++)
				{
					if(_regulation[i].seq == _violationIds[j])
					{
						regulationText = regulationText + "[FF0000]" + CMNUtil.StrFormat(ElveVia.TextData.GetText("Colosseum", 40501), _regulation[i].text) + "[FFFFFF]";
						break;
					}
					else if (j >= _violationIds.Length - 1)
					{
						regulationText = regulationText + CMNUtil.StrFormat(ElveVia.TextData.GetText("Colosseum", 40501), _regulation[i].text);
					}
				}

				// Every rule line, matched or not, ends with a newline, the last one included.
				regulationText = regulationText + "\n";
			}

			m_LabelRegulation.SafeText(regulationText);
		}
		else
		{
			m_LabelRegulation.SafeText(Cosmicball.RegulationData.GetText(_regulation));
		}

		Cosmicball.UnitData unitHelper = null;
		Cosmicball.UnitData[] unitData = new Cosmicball.UnitData[_team.unitArray.Length];
		int unitDataNum = 0;

		// Regular units are packed to the front in their original order and null slots are
		// skipped, so the unused slots collect at the end.
		for (int i = 0; i < unitData.Length; i++)
		{
			if (_team.unitArray[i] == null)
				continue;

			if(_team.unitArray[i].IsHelper)
			{
				unitHelper = _team.unitArray[i];
			}
			else
			{
				unitData[unitDataNum] = _team.unitArray[i];
				unitDataNum++;
			}
		}

		// The helper goes right after the regular units, e.g. [A, H, null, B] becomes [A, B, H,
		// null]. If several units are helpers, only the last one found is kept.
		if (unitHelper != null)
		{
			unitData[unitDataNum] = unitHelper;
		}
		
		for(int i = 0; i < unitData.Length; i++)
		{
			// Null slots leave their gadget and helper marker as they are.
			if(unitData[i] != null)
			{
				m_ListUnitItem[i].SetData(unitData[i]);
				m_ListHelperObj[i].SafeActive(unitData[i].IsHelper);
			}
		}

		// Loaded on the first call only and reused on later SetData calls.
		if (m_Resources == null)
		{
			string identName = "Prefabs/Common/";

			identName += "[Dialog]RuleCheck";

			GameObject obj = CMNResources.Load(identName) as GameObject;
			m_Resources = obj.GetComponent<CmnRegulationViolation>();
		}

		CalcSize();
	}

	public void CalcSize()
	{
		// igdY adds up how much the dialog grows; the PosY values are offsets added to the
		// positions that Reset has just restored.
		float igdY = 0f;
		float titleY = 0f;
		float msgY = 0f;
		float regY = 0f;
		float titlePosY = 0f;
		float msgPosY = 0f;
		float regPosY = 0f;
		float btnPosY = 0f;
		float unitPosY = 0f;
		float scrollPosY = 0f;
		float preregPosY = 0f;
		
		// Restoring the baseline first stops the offsets from piling up when CalcSize runs more
		// than once.
		Reset();

		// Extra height beyond one line: with fontSize 24 and three printed lines (72), titleY is
		// 48, so the dialog grows by 48, the title offset gets +24, and the message and unit
		// offsets get -24.
		titleY = m_LabelTitle.printedSize.y - m_LabelTitle.fontSize;
		if (string.IsNullOrEmpty(m_LabelTitle.text))
		{
			// An empty title removes a full line of fontSize height and moves the items below it
			// by half of that.
			igdY -= m_LabelTitle.fontSize;
			// 本システムはposYの値が小さくなるほど高い位置に配置される
			// そのためマイナスの値であれば低い位置に配置される
			btnPosY += m_LabelTitle.fontSize / 2;
			msgPosY += m_LabelTitle.fontSize / 2;
			preregPosY += m_LabelTitle.fontSize / 2;
			unitPosY += m_LabelTitle.fontSize / 2;
		}
		else
		{
			igdY += titleY;
			titlePosY += titleY / 2;
			msgPosY -= titleY / 2;
			preregPosY -= titleY / 2;
			unitPosY -= titleY / 2;
		}

		// The message follows the same rule: extra lines grow the dialog and the offset is split
		// between the items above and below.
		msgY = m_LabelMessage.printedSize.y - m_LabelMessage.fontSize;
		if (string.IsNullOrEmpty(m_LabelMessage.text))
		{
			igdY -= m_LabelMessage.fontSize;
			titlePosY -= m_LabelMessage.fontSize / 2;
			preregPosY += m_LabelMessage.fontSize / 2;
			unitPosY += m_LabelMessage.fontSize / 2;
		}
		else
		{
			igdY += msgY;
			titlePosY += msgY / 2;
			msgPosY += msgY / 2;
			preregPosY -= msgY / 2;
			unitPosY -= msgY / 2;
		}

		regY = m_LabelRegulation.printedSize.y - m_LabelRegulation.fontSize;
		// regPosY keeps the unclamped extra height for the label collider, while regY may be
		// reduced below by the window limit.
		regPosY = regY;
		
		if (string.IsNullOrEmpty(m_LabelRegulation.text))
		{
			igdY -= m_LabelRegulation.fontSize;
		}
		else
		{
			igdY += regY;
			// ユニット数はスクロールビューの表示領域より少ないので上からに調整
			preregPosY += regY / 2;
			unitPosY += regY / 2;
		}

		if(this.m_BG != null)
		{
			// Clamp example: with a BG height of 400, igdY 300 and a max of 600, the overflow is
			// 100, so igdY becomes 200, preregPosY changes by 50, and regY shrinks by 100, which
			// takes the excess out of the scroll area.
			if(this.m_BG.height + igdY > m_MaxWindowSize)
			{
				float offsetY = (this.m_BG.height + igdY - m_MaxWindowSize) / 2;
				igdY = m_MaxWindowSize - this.m_BG.height;
				preregPosY -= offsetY;
				regY -= offsetY * 2;
				
			}
			// The cast to int truncates fractional growth toward zero.
			this.m_BG.SetDimensions(m_BG.width, this.m_BG.height + (int)igdY);
		}
		
		// Skipped when the frame and the background are the same sprite, so the sprite is not
		// grown twice.
		if (this.m_Frame != null && this.m_Frame != this.m_BG)
		{
			this.m_Frame.SetDimensions(m_Frame.width, this.m_Frame.height + (int)igdY);
		}
		
		if (m_LabelTitle != null)
		{
			m_LabelTitle.transform.localPosition = new Vector3(m_LabelTitle.transform.localPosition.x, m_LabelTitle.transform.localPosition.y + titlePosY, m_LabelTitle.transform.localPosition.z);
		}
		
		if (m_LabelMessage != null)
		{
			m_LabelMessage.transform.localPosition = new Vector3(m_LabelMessage.transform.localPosition.x, m_LabelMessage.transform.localPosition.y + msgPosY + m_FrameSize, m_LabelMessage.transform.localPosition.z);
		}

		if (m_LabelRegulation != null)
		{
			if (this.m_ScrollView)
			{
				// ScrollView
				// 表示位置調整
				m_ScrollView.transform.localPosition = new Vector3(m_ScrollView.transform.localPosition.x, m_ScrollView.transform.localPosition.y + m_FrameSize, m_ScrollView.transform.localPosition.z);

				// クリップ領域サイズ変更
				UIPanel panel = m_ScrollView.GetComponent <UIPanel> ();
				if (panel != null)
				{
					// Adds regY to the clip height and moves the center down by half of it, so the
					// top edge stays where it was.
					panel.baseClipRegion = new Vector4(
						panel.baseClipRegion.x,
						panel.baseClipRegion.y - (regY / 2.0f),
						panel.baseClipRegion.z,
						panel.baseClipRegion.w + regY
					);
				}

				BoxCollider col = m_LabelRegulation.GetComponent<BoxCollider>();
				// Uses regPosY, the unclamped extra height, so the collider covers every printed
				// line while the clip region uses the clamped regY.
				col.center = new Vector3(col.center.x, col.center.y - (regPosY / 2.0f), col.center.z);
				col.size = new Vector3(col.size.x, col.size.y + regPosY, col.size.z);

				// ScrollBar
				// 表示位置調整
				if (m_ScrollView.verticalScrollBar != null)
				{
					m_ScrollView.verticalScrollBar.transform.localPosition = new Vector3(m_ScrollView.verticalScrollBar.transform.localPosition.x, m_ScrollView.verticalScrollBar.transform.localPosition.y + preregPosY, m_ScrollView.verticalScrollBar.transform.localPosition.z);

					// スクロールバーサイズ調整
					if (m_ScrollView.verticalScrollBar.backgroundWidget != null) {
						// The bar background and foreground grow by the same clamped regY as the
						// clip region.
						m_ScrollView.verticalScrollBar.backgroundWidget.SetDimensions(m_ScrollView.verticalScrollBar.backgroundWidget.width, (int)(m_ScrollView.verticalScrollBar.backgroundWidget.height + regY));
					}

					if (m_ScrollView.verticalScrollBar.foregroundWidget != null) {
						m_ScrollView.verticalScrollBar.foregroundWidget.SetDimensions(m_ScrollView.verticalScrollBar.foregroundWidget.width, (int)(m_ScrollView.verticalScrollBar.foregroundWidget.height + regY));
					}

					// ドラックできる領域のサイズ調整
					if (m_ScrollView.verticalScrollBar.thumb != null)
					{
						BoxCollider col2 = m_ScrollView.verticalScrollBar.thumb.GetComponent<BoxCollider>();
						if (col2 != null && regPosY != 0f)
						{
							// Divides by regPosY. When the rule text prints on exactly one line
							// this is zero, and the size is left as it is.
							col2.size = new Vector3(col2.size.x, (col2.size.y + regY) * ((col2.size.y + regY) / regPosY), col2.size.z); 
						}
					}
				}

			}
			else
			{
				m_LabelRegulation.transform.localPosition = new Vector3(m_LabelRegulation.transform.localPosition.x, m_LabelRegulation.transform.localPosition.y, m_LabelRegulation.transform.localPosition.z);
			}
		}
		
		if (m_ButtonClose != null)
		{
			// The button moves against the growth by half of igdY, truncated to an int, plus
			// m_FrameSize.
			m_ButtonClose.transform.localPosition = new Vector3(m_ButtonClose.transform.localPosition.x, m_ButtonClose.transform.localPosition.y - (int)(igdY / 2) + m_FrameSize, m_ButtonClose.transform.localPosition.z);
		}

		if (m_ObjUnit != null)
		{
			// The units shift by half of the total growth, truncated to an int.
			m_ObjUnit.transform.localPosition = new Vector3(m_ObjUnit.transform.localPosition.x, m_ObjUnit.transform.localPosition.y + (int)(igdY / 2), m_ObjUnit.transform.localPosition.z);
		}
		
	}

	/// <summary>
	/// Copies each element's baseline size, position, clip region, clip offset and thumb collider
	/// size from m_Resources. It reads m_Resources without a check, so SetData must have loaded it
	/// first.
	/// </summary>
	public void Reset()
	{
		if (this.m_BG != null)
		{
			this.m_BG.SetDimensions(m_Resources.m_BG.width, m_Resources.m_BG.height);
			this.m_BG.transform.localPosition = m_Resources.m_BG.transform.localPosition;
		}

		if (this.m_Frame != null)
		{
			this.m_Frame.SetDimensions(m_Resources.m_Frame.width, m_Resources.m_Frame.height);
			this.m_Frame.transform.localPosition = m_Resources.m_Frame.transform.localPosition;
		}
		
		if (m_LabelTitle != null)
		{
			m_LabelTitle.transform.localPosition = m_Resources.m_LabelTitle.transform.localPosition;
		}
		
		if (m_LabelMessage != null)
		{
			m_LabelMessage.transform.localPosition = m_Resources.m_LabelMessage.transform.localPosition;
		}
		
		if (m_LabelRegulation != null)
		{
			m_LabelRegulation.transform.localPosition = m_Resources.m_LabelRegulation.transform.localPosition;
		}
		
		if (m_ButtonClose != null)
		{
			m_ButtonClose.transform.localPosition = m_Resources.m_ButtonClose.transform.localPosition;
		}
		if (m_ObjUnit != null)
		{
			m_ObjUnit.transform.localPosition = m_Resources.m_ObjUnit.transform.localPosition;
		}

		if (m_ScrollView != null)
		{
			UIPanel orgpanel = m_Resources.m_ScrollView.GetComponent<UIPanel>();
			UIPanel panel = m_ScrollView.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.baseClipRegion = new Vector4(orgpanel.baseClipRegion.x, orgpanel.baseClipRegion.y, orgpanel.baseClipRegion.z, orgpanel.baseClipRegion.w);
				// The clip offset is restored along with the region, so both return to the
				// prefab's values.
				panel.clipOffset = orgpanel.clipOffset;
			}

			m_ScrollView.transform.localPosition = m_Resources.m_ScrollView.transform.localPosition;
			
			if (m_ScrollView.verticalScrollBar != null)
			{
				m_ScrollView.verticalScrollBar.transform.localPosition = m_Resources.m_ScrollView.verticalScrollBar.transform.localPosition;
				if (m_ScrollView.verticalScrollBar.backgroundWidget != null) {
					m_ScrollView.verticalScrollBar.backgroundWidget.SetDimensions(m_Resources.m_ScrollView.verticalScrollBar.backgroundWidget.width, m_Resources.m_ScrollView.verticalScrollBar.backgroundWidget.height);
				}
				
				if (m_ScrollView.verticalScrollBar.foregroundWidget != null) {
					m_ScrollView.verticalScrollBar.foregroundWidget.SetDimensions(m_Resources.m_ScrollView.verticalScrollBar.foregroundWidget.width, m_Resources.m_ScrollView.verticalScrollBar.foregroundWidget.height);
				}
				
				if (m_ScrollView.verticalScrollBar.thumb != null)
				{
					BoxCollider col = m_ScrollView.verticalScrollBar.thumb.GetComponent<BoxCollider>();
					if (col != null)
					{
						BoxCollider orgCol = m_Resources.m_ScrollView.verticalScrollBar.thumb.GetComponent<BoxCollider>();
						if (orgCol != null)
						{
							col.size = orgCol.size;
						}
					}
				}
			}
		}
	}

	public void OnClickEvent()
	{
	}
}
