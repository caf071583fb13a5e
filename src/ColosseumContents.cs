/*
 * Fills one colosseum menu entry from a ColosseumData object, and the serialized mode decides
 * which fields are filled. ReceiveLinkPrefab runs for each linked child object. It sets button
 * captions and keeps the rank icon and reward gadget that SetData uses later. If linking has not
 * yet supplied those two components, their null checks make SetData skip them. Enable and Disable
 * only toggle this GameObject.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// コロッセウムのメニューにある、一つのコンテンツ
/// </summary>
public class ColosseumContents:WindowBase
{
	//--------------------------------------------------
	/// @brief	モード定義.
	//--------------------------------------------------
	[SerializeField, DisplayName("モード名")]
	private AppDefine.EColosseumMode m_Mode;
	/// <summary>
	/// モードプロパティ
	/// </summary>
	public AppDefine.EColosseumMode Mode
	{
		get{ return m_Mode; }
	}

	//--------------------------------------------------
	/// @brief	画面上に保持している情報.
	//--------------------------------------------------
	[SerializeField, DisplayName("モード名")]
	private CMNUILabel m_LabelTitle;			// バトルモード
	[SerializeField, DisplayName("ルール")]
	private CMNUILabel m_LabelRegulation;		// ルール
	[SerializeField, DisplayName("期間")]
	private GroupLabel m_GroupPeriod;			// 期間
	[SerializeField, DisplayName("アイテム名"), BeginGroup("報酬")]
	private CMNUILabel m_LabelItemName;			// 報酬のアイテム
	[SerializeField, DisplayName("アイテム画像")]
	private UITexture m_TexItem;				// アイテム画像
	[SerializeField, DisplayName("アイテム数"), EndGroup]
	private CMNUILabel m_LabelItemNum;			// 報酬のアイテム数

	[SerializeField, DisplayName("ランク")]
	private GroupLabel m_GroupRank;				// モードのランク
	[SerializeField, DisplayName("ポイント")]
	private GroupLabel m_GroupPoint;			// モードのポイント
	DWLoadTexture m_RankIcon;					// ランクのアイコン

	RewardGadget m_RewardGadget;				// 報酬用のガジェットも持つ


	/// <summary>
	/// LinkPrefab受け取り
	/// </summary>
	/// <param name="param">格納している情報</param>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// The label is looked up before the name check. It is only used by the three button
		// branches.
		CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();

		// ボタンのテキストを変更
		if( param.gmo.name == "BtnRegulation" )
		{
			label.SafeText(TextData.GetText(TextCategory.System, 10123));
		}
		else if( param.gmo.name == "BtnReward" )
		{
			label.SafeText(TextData.GetText(TextCategory.System, 10124));
		}
		else if( param.gmo.name == "BtnDecide" )
		{
			label.SafeText(TextData.GetText(TextCategory.Colosseum, 40407));
		}
		else if( param.gmo.name == "RankIcon" )
		{
			// This icon is only used by the Rating branch of SetData.
			m_RankIcon = param.gmo.GetComponentInChildren<DWLoadTexture>();
		}
		else if(param.gmo.name == "BtnMovieOption")
		{
		}
		else
		{
			// Any linked object whose name matches none of the branches above is taken as the
			// reward gadget holder. A later unmatched link replaces the earlier one.
			m_RewardGadget = param.gmo.GetComponentInChildren<RewardGadget>();
		}
	}


	/// <summary>
	/// 表示開始
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// 非表示開始
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}


	/// <summary>
	/// データ展開
	/// </summary>
	/// <param name="data">データ</param>
	public void SetData( Cosmicball.ColosseumData data )
	{
		// With null data, every label keeps its previous content.
		if( data == null )
		{
			return;
		}

		// モード名
		m_LabelTitle.SafeText(data.name);

		// 期間
		if( m_GroupPeriod != null )
		{
			// The period group is shown and filled only while the data reports an active period.
			// Otherwise it is hidden. If no group is assigned, the whole block is skipped.
			if(data.IsPeriod == true)
			{
				m_GroupPeriod.Enable();
				m_GroupPeriod.SafeSetData(string.Empty,data.Period);
			}
			else
			{
				m_GroupPeriod.Disable();
			}
		}

		// モードで変わり方が異なる
		switch( m_Mode )
		{
		case AppDefine.EColosseumMode.Free:
			// 内容
			string strRegulation = string.Empty;
			// With config data, the text becomes the formatted close-point line, a newline, then
			// the regulation. Without config data, it is the regulation alone.
			if(data.config_data != null)
			{
				strRegulation += CMNUtil.StrFormat(TextData.GetText(TextCategory.Colosseum, 40500),new string[]{data.config_data.battle_close_point.ToString()});
				strRegulation += "\n";
			}
			strRegulation += data.Regulation;
			m_LabelRegulation.SafeText(strRegulation);

			// 報酬内容
			Cosmicball.MultiItemData item = data.reward_data[0];

			if( m_RewardGadget != null )
			{
				m_RewardGadget.SetData(item,RewardGadget.ViewContent.Face,true);
			}
			AppUtil.ChangeItemTexture(m_TexItem,item.resource);
			m_LabelItemName.SafeText(item.name);
			m_LabelItemNum.SafeText(CMNUtil.StrFormat(TextData.GetText(TextCategory.Colosseum, 40502),new string[]{item.num.ToString()}));
			break;
		case AppDefine.EColosseumMode.Event:
			// ポイント
			m_GroupPoint.SafeSetData("イベントpt",data.point);

			// ランク
			m_GroupRank.SafeSetData(string.Empty,data.rank);

			break;
		case AppDefine.EColosseumMode.Rating:
			// ポイント
			m_GroupPoint.SafeSetData(string.Empty,data.point);

			// ランク
			m_GroupRank.SafeSetData("ランク",data.rank_name);

			// ランクのアイコン差し替え
			if(m_RankIcon != null)
			{
				m_RankIcon.ChangeTexture(AppUtil.GetPathRank(data.rank));
			}
			break;
		}
	}
}
