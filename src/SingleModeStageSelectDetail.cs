/*
 * Shows the detail panel for one single-mode stage: the enemy team name, the first emblem's
 * texture and name, an optional rank-and-points record, up to six enemy unit gadgets, and two
 * configurable buttons. The button objects, the emblem texture and the unit gadgets are bound by
 * the LinkPrefab callbacks, which must run before SetData reads them. Callers then give each
 * button its visibility, text and click action. The click handlers run those actions, or forward
 * the enemy-info press to the parent controller.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using ElveVia;

/// <summary>
/// SingleModeTopの詳細クラス
/// </summary>
public class SingleModeStageSelectDetail : CMNBehaviour
{
	/// <summary>
	/// Length of m_EnemyUnits. SetData indexes it by team unit position, so a team may hold at most
	/// this many units.
	/// </summary>
	private const int MAX_UNIT_NUM = 6;

	/// <summary>
	/// ボタン情報
	/// </summary>
	private struct ButtonData
	{
		public GameObject gameObject;
		public UILabel label;
		public Action clickCallback;
	}

	/// <summary>
	/// 相手チーム名表示用ラベル
	/// </summary>
	[DisplayName("敵チーム名表示ラベル")] [SerializeField] private CMNUILabel m_TeanNameLabel = null;
	/// <summary>
	/// 成績表示オブジェクト
	/// </summary>
	[DisplayName("成績表示オブジェクト")] [SerializeField] private GameObject m_Objrecord = null;
	/// <summary>
	/// 順位表示ラベル
	/// </summary>
	[DisplayName("順位表示ラベル")] [SerializeField] private UILabel m_RankLabel = null;
	/// <summary>
	/// ポイント表示ラベル
	/// </summary>
	[DisplayName("ポイント表示ラベル")] [SerializeField] private UILabel m_PointLabel = null;
	/// <summary>
	/// 称号表示オブジェクト
	/// </summary>
	[DisplayName("称号表示ラベル")] [SerializeField] private CMNUILabel m_EnblemLabel = null;

	/// <summary>
	/// コントローラクラス
	/// </summary>
	private SingleModeStageSelectController m_Controller = null;
	/// <summary>
	/// ButtonData is a struct, so these fields are changed in place. Copying one into a local and
	/// editing the copy would leave the stored button unchanged.
	/// </summary>
	private SingleModeStageSelectDetail.ButtonData m_LeftButton = new ButtonData();
	private SingleModeStageSelectDetail.ButtonData m_RightButton = new ButtonData();
	private DWLoadTexture m_EmblemTex = null;
	private UnitGadget[] m_EnemyUnits = new UnitGadget[MAX_UNIT_NUM];

	private void Awake()
	{
		m_Controller = GetComponentInParent<SingleModeStageSelectController>();
	}

	/// <summary>
	///	LinkPrefab生成通知
	/// </summary>
	public void NotifyCreateLinkPrefab( LinkPrefab.SendParam param )
	{
		// Number 0 binds the left button and 1 binds the right, each taking the first UILabel
		// among its children for its text. Any other number is offered to the emblem texture
		// binding.
		switch( param.number )
		{
		case 0:
			m_LeftButton.gameObject = param.gmo;
			m_LeftButton.label = param.gmo.GetComponentInChildren<UILabel>();
			break;
		case 1:
			m_RightButton.gameObject = param.gmo;
			m_RightButton.label = param.gmo.GetComponentInChildren<UILabel>();
			break;

		default:
			if( param.SetComponentToObjectWithNameCheck( ref m_EmblemTex, "EmblemTexture", true ) ) {}
			break;
		}
	}

	/// <summary>
	///	LinkPrefab受信通知
	/// </summary>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// param.number selects the slot, so it must lie between 0 and MAX_UNIT_NUM - 1. A linked
		// object without a UnitGadget leaves that slot as it was.
		var unit = param.gmo.GetComponentInChildren<UnitGadget>();
		var index = param.number;
		if( unit != null )
		{
			this.m_EnemyUnits[index] = unit;
		}	
	}

	/// <summary>
	/// データをセットします
	/// </summary>
	public void SetData(Cosmicball.StageData stage, Cosmicball.RankingData rank = null)
	{
		if (rank != null) {
			GameObjectExtension.SafeActive(m_Objrecord, true);
			// A position above zero fills format 90801, so position 3 passes "3". Zero or a
			// negative position shows text 90803 instead.
			if (0 < rank.position) {
				UILabelExtension.SafeText(m_RankLabel, CMNUtil.StrFormat(TextData.GetText("SingleMode", 90801), new string[1] { rank.position.ToString() }));
			} else {
				UILabelExtension.SafeText(m_RankLabel, TextData.GetText("SingleMode", 90803));
			}
			UILabelExtension.SafeText(m_PointLabel, CMNUtil.StrFormat(TextData.GetText("SingleMode", 90802), new string[1] { rank.point.ToString() }));
		} else {
			UILabelExtension.SafeText(m_RankLabel, string.Empty);
			UILabelExtension.SafeText(m_PointLabel, string.Empty);
			GameObjectExtension.SafeActive(m_Objrecord, false);
		}
		Cosmicball.TeamData team = stage.npc_team_data.team;

		UILabelExtension.SafeText(m_TeanNameLabel, stage.npc_team_data.name);

		// Only the first emblem is read, so emblems needs at least one entry and m_EmblemTex must
		// already be bound.
		Cosmicball.EmblemData emblem = stage.npc_team_data.emblems[0];
		m_EmblemTex.ChangeTexture(AppUtil.GetPathEmblemTextures( emblem.resource, emblem.emblem_resource1, emblem.emblem_resource2, emblem.emblem_resource3 ));

		UILabelExtension.SafeText(m_EnblemLabel, emblem.name);

		// 一旦消しておく
		for (int i = 0; i < m_EnemyUnits.Length; ++i)
		{
			// Every slot is hidden first, so unused slots stay off. This reads each slot's
			// gameObject, so all six slots must have been bound.
			GameObjectExtension.SafeActive(this.m_EnemyUnits[i].gameObject, false);
		} // for

		for (int i = 0; i < team.unitArray.Length; ++i)
		{
			// AfterSetting is set before SetData so the hook is in place for that call. With 4
			// units, slots 0 to 3 are filled and shown while slots 4 and 5 stay hidden.
			this.m_EnemyUnits[i].AfterSetting = UnitAfterSetting;
			this.m_EnemyUnits[i].SetData( team.unitArray[i], null, null, false );
			GameObjectExtension.SafeActive(this.m_EnemyUnits[i].gameObject, true);
		} // for
	}

	/// <summary>
	/// 左ボタンのデータをセットします
	/// </summary>
	public void SetLeftButtonData(bool visible, string label, System.Action callback)
	{
		if (null != m_LeftButton.gameObject)
		{
			m_LeftButton.gameObject.SetActive(visible);
			UILabelExtension.SafeText(m_LeftButton.label, label);
			m_LeftButton.clickCallback = callback;
		}
	}

	/// <summary>
	/// 右ボタンのデータをセットします
	/// </summary>
	public void SetRightButtonData(bool visible, string label, System.Action callback)
	{
		if (null != m_RightButton.gameObject)
		{
			m_RightButton.gameObject.SetActive(visible);
			UILabelExtension.SafeText(m_RightButton.label, label);
			m_RightButton.clickCallback = callback;
		}
	}

	/// <summary>
	/// 左ボタン押下
	/// </summary>
	public void OnClickButtonLeft()
	{
		if( m_LeftButton.clickCallback != null)
		{
			m_LeftButton.clickCallback();
		}
	}

	/// <summary>
	/// 右ボタン押下
	/// </summary>
	public void OnClickButtonRight()
	{
		if (m_RightButton.clickCallback != null)
		{
			m_RightButton.clickCallback();
		}
	}

	/// <summary>
	/// 相手情報ボタン押下
	/// </summary>
	public void OnClickButtonEnemyInfo()
	{
		if( null != m_Controller )
		{
			m_Controller.OnClickButtonEnemyInfo();
		}
	}

	/// <summary>
	/// ユニットセット後の通知
	/// </summary>
	private void UnitAfterSetting(object obj)
	{
		// The exact type is compared, so only a GroupIcon itself has its condition sprite hidden.
		// Any other object passed to the hook is ignored.
		if (obj.GetType() == typeof(UnitGadget.GroupIcon))
		{
			GameObjectExtension.SafeActive(((UnitGadget.GroupIcon)obj).spriteCondition.gameObject, false);
		}
	}
}
