using System;

/// <summary>
/// 対戦バトルのコメント
/// </summary>
[Serializable]
public class BattleComment
{
	/// <summary>
	/// ユニットのアイテムID
	/// </summary>
	public int item_id;

	/// <summary>
	/// バトル開始時コメント
	/// </summary>
	public string battle_start_comment;

	/// <summary>
	/// バトル勝利時コメント
	/// </summary>
	public string battle_win_comment;
}
