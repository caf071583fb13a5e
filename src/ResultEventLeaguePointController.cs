/// <summary>
/// リザルト: パワーリーグイベントのイベントポイント表示. タップで経験値のリザルトへ進む.
/// 表示はソウルイベント(ソロ)と同じ.
/// </summary>
public class ResultEventLeaguePointController : ResultEventSoulPointController
{
}
