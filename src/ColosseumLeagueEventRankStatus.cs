/*
 * Shows either the remaining win count or the promotion state from one league record.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// リーグイベントコントローラープラグイン
/// 昇格までの勝利数の情報を表示する
/// </summary>
public class ColosseumLeagueEventRankStatus : CMNBehaviour
{
	// 「昇格しました」表示
	[DisplayName("昇格確定表示")][SerializeField] private GameObject	m_RankUpObj;
	
	// 「あと○勝」表示
	[DisplayName("あと○勝表示")][SerializeField] private GameObject		m_WinCountObj;

	// 残り勝利数ラベル
	[DisplayName("残り勝利数ラベル")][SerializeField] private CMNUILabel	m_LeftWinCountLabel;

	// ステータスをセットする
	public void SetData( Cosmicball.LeagueEventInitData leagueData )
	{
		// 次のランクまでの勝利数がある場合はそっちの表示にする
		if ( 0 < leagueData.left_win_count )
		{
			// With wins left, only the win-count object shows; a left_win_count of 3 is formatted
			// as "3" into text 40900.
			m_WinCountObj.SafeActive( true );
			m_RankUpObj.SafeActive( false );
			m_LeftWinCountLabel.SafeText( CMNUtil.StrFormat( ElveVia.TextData.GetText("Colosseum", 40900), leagueData.left_win_count.ToString() ) );
		}
		else
		{
			// With no wins left, the top league keeps the win-count object and other leagues show
			// the promotion object; both get text 40901.
			m_WinCountObj.SafeActive( leagueData.is_top_league );
			m_RankUpObj.SafeActive( !leagueData.is_top_league );
			m_LeftWinCountLabel.SafeText( ElveVia.TextData.GetText("Colosseum", 40901) );
		}
	}
}
