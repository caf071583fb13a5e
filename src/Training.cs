/*
 * Defines the packets for three training calls: starting a training with a chosen team and
 * optional boost units, ending a running training early, and collecting a finished one. Each
 * request class lists its fields in a nested KEY enum and tags each property with DWRequestKey and
 * that member's integer value. Each response class does the same with DWResponseKey.
 * TrainingController builds a request through the constructor that takes every field, sends it,
 * and reads the reply as the matching response type.
 */
using ElveVia;
using Cosmicball;

/// <summary>
/// このファイル内にリクエスト/レスポンスクラスを定義します。
/// 複数作る場合分けてください。
/// </summary>

#region request


[DWRequestPacket]
public class RequestData_TrainingGoTraining : _PKT<RequestData_TrainingGoTraining.KEY>
{
    /// <summary>
    /// The wire key of each field is the member's position counted from zero, because the enum sets
    /// no explicit values. Reordering or inserting members changes the keys sent.
    /// </summary>
    public enum KEY
    {
        team_id,
        training_id,
        boost_unit_team_id,
    }

    /// <summary>
    /// Parameterless constructor, so the packet can be created without arguments; the controller
    /// uses the full constructor below.
    /// </summary>
    public RequestData_TrainingGoTraining()
    {
    }

    /// <summary>
    /// Argument order is team, training, boost ids. RequestGoTraining passes the stored team
    /// number, the selected training id and the boost ids it was given.
    /// </summary>
    public RequestData_TrainingGoTraining(int team_id, int training_id, int[] boost_unit_team_id)
    {
        this.@team_id = team_id;
        this.@training_id = training_id;
        this.@boost_unit_team_id = boost_unit_team_id;
    }

    [DWRequestKey((int)KEY.team_id, PackType.arrayH)]
    public int team_id { get; set; }

    [DWRequestKey((int)KEY.training_id, PackType.arrayH)]
    public int training_id { get; set; }

    /// <summary>
    /// The whole array goes under one key, and its contents come unchanged from the caller of
    /// RequestGoTraining.
    /// </summary>
    [DWRequestKey((int)KEY.boost_unit_team_id, PackType.arrayH)]
    public int[] boost_unit_team_id { get; set; }
}

/// <summary>
/// Carries only the team id, which RequestQuickTraining takes from the selected training's team_id.
/// </summary>
[DWRequestPacket]
public class RequestData_TrainingQuickTraining : _PKT<RequestData_TrainingQuickTraining.KEY>
{
    public enum KEY
    {
        team_id,
    }

    public RequestData_TrainingQuickTraining()
    {
    }

    public RequestData_TrainingQuickTraining(int team_id)
    {
        this.@team_id = team_id;
    }

    [DWRequestKey((int)KEY.team_id, PackType.arrayH)]
    public int team_id { get; set; }
}

[DWRequestPacket]
public class RequestData_TrainingFinishTraining : _PKT<RequestData_TrainingFinishTraining.KEY>
{
    /// <summary>
    /// Key 0 here is training_id, while in the start request key 0 is team_id, because numbering is
    /// per class.
    /// </summary>
    public enum KEY
    {
        training_id,
        team_id,
    }

    public RequestData_TrainingFinishTraining()
    {
    }

    /// <summary>
    /// Argument order matches the key order, training first and then team; RequestFinishTraining
    /// passes the selected training's training_id and team_id.
    /// </summary>
    public RequestData_TrainingFinishTraining(int training_id, int team_id)
    {
        this.@training_id = training_id;
        this.@team_id = team_id;
    }

    [DWRequestKey((int)KEY.training_id, PackType.arrayH)]
    public int training_id { get; set; }

    [DWRequestKey((int)KEY.team_id, PackType.arrayH)]
    public int team_id { get; set; }
}
#endregion

#region response

/// <summary>
///  修行開始。
///  成功時、
///  boost_unit_team_idに指定したユニットバックアップBOX上のユニットが次の値に更新されます。
///  ＊ユニットマスタ再取得が行われていません。修行完了時に行われます。
///  team 行動ステータス=休み(鍛錬中)
///  今回はガチャは引けない。
/// </summary>
[DWResponsePacket]
public class ResponseData_TrainingGoTraining : DWResponseObject<ResponseData_TrainingGoTraining.KEY>
{
    /// <summary>
    /// KEY.id is read into the property named team_id, so the key name and the property name
    /// differ.
    /// </summary>
    public enum KEY
    {
        id,
        complete_sec,
        team_unit_collection,
        game_money,
        training,
        trainingItem,
    }

    /// <summary>
    /// Only this response passes PackType.arrayH to its keys; the two responses below use the
    /// attribute's default.
    /// </summary>
    [DWResponseKey((int)KEY.id, PackType.arrayH)]
    public int team_id { get; set; }
    /// <summary>
    /// Read as long, but ResponseGoTraining narrows it to int when storing the team's CompleteTime,
    /// so values above int.MaxValue would not survive.
    /// </summary>
    [DWResponseKey((int)KEY.complete_sec, PackType.arrayH)]
    public long complete_sec { get; set; }
    [DWResponseKey((int)KEY.team_unit_collection, PackType.arrayH)]
    public TeamUnitCollection teamUnitCollection { get; set; }
    [DWResponseKey((int)KEY.game_money, PackType.arrayH)]
    public int game_money { get; set; }
    /// <summary>
    /// Merged into the controller's training dictionary after trainingItemArray has been merged
    /// into the item dictionary.
    /// </summary>
    [DWResponseKey((int)KEY.training, PackType.arrayH)]
    public TrainingData[] trainingArray { get; set; }
    [DWResponseKey((int)KEY.trainingItem, PackType.arrayH)]
    public TrainingItemData[] trainingItemArray { get; set; }

}

/// <summary>
/// 修行終了（その場急ぎ）。 
/// 成功時、
/// ・引数に指定したトレーニング情報が次の値に更新されます。
///  　＊1修行しか指定できないので、修行一覧取得からやり直したほうがいいかもしれない
/// .team 0の設定でいいね　よくない
/// ・引数に指定した修行チームに所属するユニットバックアップBOX上のユニットレベルが次の値に更新されます。
///  　＊修行チーム単位でユニット更新するって感じね。ユニットを合成されるケースはない。
/// ・引数に指定した修行チームに所属するスキル魂の実所持数が次の値に更新されます
///  team (ユニットItem) 状態を修行チーム⇒通常チームに戻す
///  枠にクリスタルを指定すれば、引くことが出来るぞ
/// </summary>
[DWResponsePacket]
public class ResponseData_TrainingQuickTraining : DWResponseObject<ResponseData_TrainingQuickTraining.KEY>
{
    /// <summary>
    /// Numbered independently of the finish response. Here trainingItem sits between training and
    /// unit, team comes before skill, and great_success_num and item_bonus_banner_id are absent, so
    /// the two key lists cannot be swapped.
    /// </summary>
    public enum KEY
    {
        before_exp,
        after_exp,
        get_exp,
        get_game_money,
        needXP,
        total_xp,
        total_xp_max,
        before_unit,
        after_unit,
        training,
        trainingItem,
        unit,
        team,
        skill,
        game_money,
        real_money,
        great_success_flg,
        title,
        set_title_count,
        player_level_up_flg,
        previous_level, //before_player_level
    }

    /// <summary>
    /// Private setters leave callers read-only access to every value below except the public
    /// game_money field.
    /// </summary>
    [DWResponseKey((int)KEY.before_exp)]
    public int before_exp { get; private set; }

    [DWResponseKey((int)KEY.after_exp)]
    public int after_exp { get; private set; }

    [DWResponseKey((int)KEY.get_exp)]
    public int get_exp { get; private set; }

    [DWResponseKey((int)KEY.get_game_money)]
    public int get_game_money { get; private set; }

    [DWResponseKey((int)KEY.needXP)]
    public int needXP { get; private set; }

    [DWResponseKey((int)KEY.total_xp)]
    public int total_xp { get; private set; }

    [DWResponseKey((int)KEY.total_xp_max)]
    public int total_xp_max { get; private set; }

    /// <summary>
    /// Both unit arrays and the skill array feed TeamUnitCollectionConverter in
    /// ResponseQuickTraining, with skills processed first.
    /// </summary>
    [DWResponseKey((int)KEY.before_unit)]
    public BeforeUnit[] beforeArray { get; private set; }

    [DWResponseKey((int)KEY.after_unit)]
    public ResultAfterUnitData[] afterArray { get; private set; }

    [DWResponseKey((int)KEY.training)]
    public TrainingData[] trainingArray { get; private set; }

    [DWResponseKey((int)KEY.trainingItem)]
    public TrainingItemData[] trainingItemArray { get; private set; }

    [DWResponseKey((int)KEY.unit)]
    public UnitData[] unitArray { get; private set; }

    [DWResponseKey((int)KEY.team)]
    public TeamData team { get; private set; }

    [DWResponseKey((int)KEY.skill)]
    public SkillData[] skillArray { get; private set; }

    [DWResponseKey((int)KEY.game_money)]
    public int game_money;

    [DWResponseKey((int)KEY.real_money)]
    public int real_money { get; private set; }

    [DWResponseKey((int)KEY.great_success_flg)]
    public bool great_success_flg { get; private set; }

    [DWResponseKey((int)KEY.title)]
    public TitleData titleData { get; private set; }
    [DWResponseKey((int)KEY.set_title_count)]
    public int set_title_count { get; private set; }

    [DWResponseKey((int)KEY.player_level_up_flg)]
    public bool player_level_up_flg { get; private set; }

    [DWResponseKey((int)KEY.previous_level)]
    public int before_player_level { get; private set; }
}

/// <summary>
/// 修行終了。
/// 成功時、
/// ・引数に指定したトレーニング情報が次の値に更新されます。
/// ・team.ユニットに含まれるユニット単位で 、修行によって増減したユニット情報が次の値に更新されます。
/// ・引数に指定した修行チームに所属するスキル魂の実所持数が次の値に更新されます
/// </summary>
[DWResponsePacket]
public class ResponseData_TrainingFinishTraining : DWResponseObject<ResponseData_TrainingFinishTraining.KEY>
{
    /// <summary>
    /// Shares most names with the quick response but not its numbering. skill and team are swapped,
    /// and the added great_success_num shifts every member after it.
    /// </summary>
    public enum KEY
    {
        before_exp,
        after_exp,
        get_exp,
        get_game_money,
        needXP,
        total_xp,
        total_xp_max,
        before_unit,
        after_unit,
        training,
        unit,
        skill,
        team,
        game_money,
        real_money,
        great_success_flg,
        great_success_num,
        title,
        set_title_count,
        player_level_up_flg,
        previous_level, //before_player_level
        item_bonus_banner_id,
    }

    [DWResponseKey((int)KEY.before_exp)]
    public int before_exp { get; private set; }

    [DWResponseKey((int)KEY.after_exp)]
    public int after_exp { get; private set; }

    [DWResponseKey((int)KEY.get_exp)]
    public int get_exp { get; private set; }

    [DWResponseKey((int)KEY.get_game_money)]
    public int get_game_money { get; private set; }

    [DWResponseKey((int)KEY.needXP)]
    public int needXP { get; private set; }

    [DWResponseKey((int)KEY.total_xp)]
    public int total_xp { get; private set; }

    [DWResponseKey((int)KEY.total_xp_max)]
    public int total_xp_max { get; private set; }

    [DWResponseKey((int)KEY.before_unit)]
    public BeforeUnit[] beforeArray { get; private set; }

    [DWResponseKey((int)KEY.after_unit)]
    public ResultAfterUnitData[] afterArray { get; private set; }

    [DWResponseKey((int)KEY.training)]
    public TrainingData[] trainingArray { get; private set; }

    [DWResponseKey((int)KEY.unit)]
    public UnitData[] unitArray { get; private set; }

    [DWResponseKey((int)KEY.skill)]
    public SkillData[] skillArray { get; private set; }

    [DWResponseKey((int)KEY.team)]
    public TeamData team { get; private set; }

    [DWResponseKey((int)KEY.game_money)]
    public int game_money;

    [DWResponseKey((int)KEY.real_money)]
    public int real_money { get; private set; }

    [DWResponseKey((int)KEY.great_success_flg)]
    public bool great_success_flg { get; private set; }

    [DWResponseKey((int)KEY.great_success_num)]
    public int great_success_num { get; private set; }

    [DWResponseKey((int)KEY.title)]
    public TitleData titleData { get; private set; }

    [DWResponseKey((int)KEY.set_title_count)]
    public int set_title_count { get; private set; }

    [DWResponseKey((int)KEY.player_level_up_flg)]
    public bool player_level_up_flg { get; private set; }

    [DWResponseKey((int)KEY.previous_level)]
    public int before_player_level { get; private set; }

    /// <summary>
    /// Unlike the other properties in this response, item_bonus_banner_id has a public setter.
    /// </summary>
    [DWResponseKey((int)KEY.item_bonus_banner_id)]
    public int item_bonus_banner_id { get; set; }
}

#endregion
