/*
 * Renders one team row in a list: name, cost against its limit, selection mark, lock overlay,
 * training timer, money-match progress and six unit slots. The list base calls OnItemShow with a
 * Data value. OnItemShow caches the team so Update can keep redrawing the training countdown each
 * frame, and OnItemHide and OnItemRelease clear that cache. Unit gadgets, helper icons and
 * blank-slot icons are collected beforehand through the ReceiveLinkPrefab callbacks, and the order
 * they arrive in is the order OnItemShow indexes them by slot. Clicks go to the Data's onClick
 * callback with the row's team.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Cosmicball;
using LitJson;

/// <summary>
///  説明  :小さいリストの種類のリストアイテムのベース。
///         子クラスで見た目を作ってね。
/// </summary>
/// 
public class TeamMenuWidgetListItem : ListItemGeneric<TeamMenuWidgetListItem.Data>
{
    //チーム名を表示するためのオブジェクト
    [SerializeField]
    [DisplayName("チーム名")]
    private CMNUILabel m_LabelTeamName;
    [SerializeField]
    [DisplayName("コスト値")]
    private CMNUILabel m_LabelCostValue;
    [DisplayName("選択中かのオブジェクト")]
    [SerializeField] private GameObject m_ObjSelect;

    [DisplayName("トレーニング中のオブジェクト")]
    [SerializeField] private GameObject m_ObjTraining;
    [DisplayName("トレーニング完了")]
    [SerializeField] private GameObject m_ObjTrainingComplete;
    [SerializeField]
    [DisplayName("トレーニング中オブジェクト")] 
    private GameObject m_ObjTrainingNow;
    [SerializeField]
    [DisplayName("トレーニングの残り時間")] 
    private CMNUILabel m_LabelTrainingLeft;

    [DisplayName("マニーマッチ用のオブジェクト")]
    [SerializeField] private GameObject m_ObjMoneyMatch;
    [DisplayName("マニーマッチの進行中オブジェクト")]
    [SerializeField] private GameObject m_ObjMoneyMatchingNow;
    [DisplayName("マニーマッチの完了オブジェクト")]
    [SerializeField] private GameObject m_ObjMoneyMatchComplete;
    [DisplayName("マニーマッチ用のプール金")]
    [SerializeField] private CMNUILabel m_LabelMoneyMatchPool;
    [SerializeField]
    [DisplayName("マニーマッチ用の進行度")]
    private CMNUILabel m_LabelMoneyMatchProgreess;
    [SerializeField]
    [DisplayName("マニーマッチ進行中のタイトル")] 
    private CMNUILabel m_LabelMoneyMatchingNow;
    [DisplayName("マニーマッチ完了のタイトル")]
    [SerializeField] private CMNUILabel m_LabelMoneyMatchComplete;
    [SerializeField]
    [DisplayName("トレーニング進行中のタイトル")] 
    private CMNUILabel m_LabelTrainingNow;
    [SerializeField]
    [DisplayName("トレーニング完了のタイトル")] 
    private CMNUILabel m_LabelTrainingComplete;

    [DisplayName("ロック中のオブジェクト")]
    [SerializeField] private GameObject m_LockObj;
    [DisplayName("チームのGrid")]
    [SerializeField] private CMNUIGrid m_TeamGrid;

    //ボタンを押したときに呼ばれるアクションのキャッシュ
    Action<TeamData> m_OnClickAction;

    //ユニットのガジェット、内部でcloneを作っているので注意
    private List<UnitGadget> m_UnitGadget;
    //助っ人アイコン
    private List<GameObject> m_HelperIcon;
    //空欄を埋めるやつ
    private List<GameObject> m_BlankIcon;

    //現在表示しているチーム
    private TeamData m_CurrentTeam = null;

    #region 継承処理
    /// <summary>
    /// Rebuilds the whole row from the item on every show, because list rows are reused for
    /// different teams and any object not set here would keep the previous team's state.
    /// </summary>
    protected override void OnItemShow(int index, Data item)
    {
        TeamData team = item.team;

        // Cached before the null check, so an empty row clears the cache and Update stops
        // refreshing training for it.
        m_CurrentTeam = team;

        // An empty row only disables the unit gadgets and returns. Labels, lock, training and
        // money-match objects keep whatever the previous show left.
        if ( team == null )
        {
            foreach( var unit in m_UnitGadget )
                unit.Disable();
            return;
        }
        // Title labels are reloaded from text data on every show, not once, so each reused row
        // picks up the current text.
        SetTitleText();

        //選択中かどうかの表示
        m_ObjSelect.SetActive(item.isSelect);
        //チーム名の設定
        m_LabelTeamName.text = team.name;
        // Builds text such as "12/20" from the team's current Cost and its limitCost.
        m_LabelCostValue.text = team.Cost.ToString() + "/" + team.limitCost;
        //クリックした時の挙動のキャッシュ
        m_OnClickAction = item.onClick;

        bool locked = item.team.locked;
        bool training = item.team.IsTraining;

        m_LockObj.SetActive( locked );

        // The timer appears only for unlocked teams in training. A locked team hides the training
        // block even when it is training.
        if ( !locked && training ) {
            SetTrainingInfo( team );
        } else {
            m_ObjTraining.SetActive( false );
        }

        SetMoneyMatchInfo( team.moneyMatchInfo );

        // A locked team shows no blank icons. The slot loop below does not reach the blank-icon
        // branch for locked teams, so this is the only place their blank icons get hidden.
        if ( m_BlankIcon != null && locked ) {
            foreach ( GameObject o in m_BlankIcon )
                o.SafeActive( false );
        }

        // ガジェット0番目から順に右上から反時計回りにガジェットを埋める
        UnitGadget.EGroupIconFlag gadgetFlag = UnitGadget.EGroupIconFlag.Range
                                             | UnitGadget.EGroupIconFlag.YellowLine
                                             | UnitGadget.EGroupIconFlag.RedLine
                                             ;
        // Every mode except SoulEvent adds the Condition icon to the Range, YellowLine and RedLine
        // icons.
        if( item.mode != TeamMenuWidget.EMode.SoulEvent )
        {
            gadgetFlag |= UnitGadget.EGroupIconFlag.Condition;
        }

        // Blank icons are packed from index 0 no matter which slot is empty. For example, if slots
        // 1 and 4 are empty, blank icons 0 and 1 turn on and the loop after this one hides the
        // rest.
        int iBlankWriteTo = 0;
        // Exactly six slots are walked, so team.unitArray and m_UnitGadget must each hold at least
        // six entries. Helper icons are checked against their list count.
        for ( int i = 0 ; i < 6 ; ++ i ) {
            var unit = team.unitArray[ i ];
            // Each slot's helper icon is hidden first and turned back on only for a filled slot
            // with a helper unit. This clears state left by a row's earlier team.
            if ( m_HelperIcon != null && i < m_HelperIcon.Count )
                m_HelperIcon[ i ].SafeActive( false );
            if ( locked ) {
                // Locked slots hide the gadget's parent object as well as disabling the gadget, so
                // the whole slot frame disappears.
                m_UnitGadget[ i ].Disable();
                if ( m_UnitGadget[ i ] != null )
                    m_UnitGadget[ i ].transform.parent.gameObject.SafeActive(false);
            }
            else if ( unit == null ) {
                m_UnitGadget[ i ].Disable();
                if ( m_UnitGadget[ i ] != null )
                    m_UnitGadget[ i ].transform.parent.gameObject.SafeActive(false);

                // 先頭から開いているとこを埋める
                if ( m_BlankIcon != null && iBlankWriteTo < m_BlankIcon.Count ) {
                    m_BlankIcon[ iBlankWriteTo ].SafeActive( true );
                }
                ++iBlankWriteTo;
                continue;
            }
            else { 
                if ( m_UnitGadget[ i ] != null )
                    m_UnitGadget[ i ].transform.parent.gameObject.SafeActive(true);

                m_UnitGadget[ i ].Enable();
                // The team's unit goes in with the other arguments null/false. The icon flags are
                // applied after the data, in this order.
                m_UnitGadget[ i ].SetData(unit, null, null, false);
                m_UnitGadget[ i ].SetGroupIconFlag( gadgetFlag );

                // 助っ人を付ける。
                if ( m_HelperIcon != null && i < m_HelperIcon.Count ) {
                    m_HelperIcon[ i ].SafeActive( unit.IsHelper );
                }
            }
        }

        // 配置完了時点で残っているものは表示しない。
        if ( m_BlankIcon != null ) {
            // Hides the blank icons beyond the number of empty slots, for example icons 2 to 5
            // when only two slots were empty.
            for ( int iBlank = iBlankWriteTo ; iBlank < m_BlankIcon.Count ; ++ iBlank ) {
                m_BlankIcon[ iBlank ].SafeActive( false );
            }
        }

        // トレーニングの情報などがつくため、Radixの取得をスキップして位置更新する必要がある
        if( m_TeamGrid != null )
            m_TeamGrid.RefreshPosition();
    }

    /// <summary>
    /// 有効化時にアニメーションを終端の状態にして止める
    /// </summary>
    void OnEnable()
    {
        // Uses the legacy Animation component. Each state is moved to its end time and sampled, so
        // objects take their final-frame values. Rewind and Stop then reset the states and halt
        // playback without resampling, so the row shows the end pose without animating.
        if ( animation == null ) {
            return;
        }
        foreach ( AnimationState state in animation ) {
            state.enabled = true;
            state.time = state.length;
        }
        animation.Sample();
        animation.Rewind();
        animation.Stop();
    }

    /// <summary>
    /// トレーニング中は残り時間を更新する
    /// </summary>
    public void Update()
    {
        // Runs every frame, but redraws only while the cached team is unlocked and training. This
        // matches the condition OnItemShow uses to show the timer.
        if ( m_CurrentTeam != null && !m_CurrentTeam.locked && m_CurrentTeam.IsTraining ) {
            SetTrainingInfo( m_CurrentTeam );
        }
    }

    /// <summary>
    /// 充電の情報を設定
    /// </summary>
    /// <param name="team"></param>
    void SetTrainingInfo( TeamData team )
    {
        // CompleteTime is split as hours:minutes:seconds. For example, 3725 gives 01:02:05. Hours
        // do not wrap, so 90000 gives 25:00:00, and D2 widens to three digits from 100 hours.
        int complete_time = team.CompleteTime;
        bool complete = team.IsCompleted;

        // The training root is always turned on here. Exactly one of the complete and in-progress
        // children is active, and the time label changes only while training is unfinished.
        m_ObjTraining.SetActive( true );
        m_ObjTrainingComplete.SetActive( complete );
        m_ObjTrainingNow.SetActive( !complete );
        if ( !complete ) {
            string str = string.Format( "{0:D2}:{1:D2}:{2:D2}",
                                        complete_time / 3600,
                                        complete_time / 60 % 60,
                                        complete_time % 60
                                        );
            m_LabelTrainingLeft.text = str;
        }
    }

    /// <summary>
    /// マニーマッチの情報を設定
    /// </summary>
    /// <param name="moneyMatchInfo"></param>
    void SetMoneyMatchInfo( MoneyMatchTeamInfo moneyMatchInfo ) 
    {
        // A team with no money-match info has its money-match block hidden, so a reused row does
        // not keep another team's progress.
        if ( moneyMatchInfo == null ) { 
            m_ObjMoneyMatch.SafeActive( false );
            return;
        }

        m_ObjMoneyMatch.SafeActive( true );
        m_ObjMoneyMatchingNow.SafeActive( !moneyMatchInfo.isComplete );
        m_ObjMoneyMatchComplete.SafeActive( moneyMatchInfo.isComplete );
        if( m_LabelMoneyMatchPool != null ) {
            // Pool text is a localized prefix, a space, then the remaining money value.
            m_LabelMoneyMatchPool.text = ElveVia.TextData.GetText( "Colosseum", 40105 ) + " " + moneyMatchInfo.left_money; 
        }
        if( m_LabelMoneyMatchProgreess != null ) {
            // The localized template is filled with the done count and the total count, in that
            // order.
            m_LabelMoneyMatchProgreess.text = CMNUtil.StrFormat( ElveVia.TextData.GetText( "Colosseum", 40107 ),
                                                      new string[]{
                                                          moneyMatchInfo.done_matching_num.ToString(),
                                                          moneyMatchInfo.all_matching_num.ToString()
                                                      } );
        }
    }

    protected override void OnItemHide(int index, Data item)
    {
        // Clearing the cache on hide and on release stops Update from redrawing a row that no
        // longer shows a team.
        m_CurrentTeam = null;
    }

    protected override void OnItemRelease(int index, Data item)
    {
        m_CurrentTeam = null;
    }
    #endregion 継承処理

    /// <summary>
    /// クリックされたら呼ばれる
    /// </summary>
    public void OnClick()
    {
        // The team passed to the callback comes from the base class's ItemData member, not from
        // m_CurrentTeam, so it reflects the data the list last assigned.
        if (m_OnClickAction != null)
        {
            TeamData item = ItemData.team;
            m_OnClickAction(item);
        }
    }

    #region LinkPrefab
    public void ReceiveLinkPrefab( LinkPrefab.SendParam param ) { 
        // Fills the gadget list that OnItemShow indexes by slot 0 to 5.
        param.SetComponentToList<UnitGadget>( ref m_UnitGadget );
    }

    /// <summary>
    /// Helper and blank icons arrive one at a time. Each is appended to a lazily created list and
    /// hidden at once, so arrival order fixes which slot index each icon serves.
    /// </summary>
    public void ReceiveLinkPrefab_HelperIcon( LinkPrefab.SendParam param ) { 
        if ( m_HelperIcon == null ) { 
            m_HelperIcon = new List<GameObject>();
        }
        m_HelperIcon.Add( param.gmo );
        param.gmo.SafeActive( false );
    }

    public void ReceiveLinkPrefab_BlankIcon( LinkPrefab.SendParam param ) {
        if ( m_BlankIcon == null ) { 
            m_BlankIcon = new List<GameObject>();
        }

        m_BlankIcon.Add( param.gmo );
        param.gmo.SafeActive( false );
    }
    #endregion //LinkPrefab

    /// <summary>
    /// テキストの設定を行います
    /// </summary>
    void SetTitleText()
    {
        // Each label is optional; a missing one is skipped rather than assigned.
        if ( m_LabelMoneyMatchingNow != null ) {
            m_LabelMoneyMatchingNow.text = ElveVia.TextData.GetText( "Param", 301113 );
        }
        if ( m_LabelMoneyMatchComplete != null ) {
            m_LabelMoneyMatchComplete.text = ElveVia.TextData.GetText( "Param", 301114 );
        }
        if ( m_LabelTrainingNow != null ) {
            m_LabelTrainingNow.text = ElveVia.TextData.GetText( "Param", 301111 );
        }
        if ( m_LabelTrainingComplete != null ) {
            m_LabelTrainingComplete.text = ElveVia.TextData.GetText( "Param", 301112 );
        }
    }

    /// <summary>
    /// 探索中も表示しておく
    /// </summary>
    /// <param name="mode"></param>
    private void SetTeamASpecial(TeamMenuWidget.EMode mode) {
        // Normal and SoulEvent modes hide the training block. Training and OpenMoneyMatch show it
        // as in progress with a mode-specific title and an empty time label. Any other mode also
        // shows it, but with an empty title.
        if ( mode == TeamMenuWidget.EMode.Normal || mode == TeamMenuWidget.EMode.SoulEvent ) { 
            m_ObjTraining.SafeActive( false );
            return;
        }

        var str = string.Empty;
        if ( mode == TeamMenuWidget.EMode.Training ) { 
            str = ElveVia.TextData.GetText( "ClubHouse", 30532 );
        } else if ( mode == TeamMenuWidget.EMode.OpenMoneyMatch ) {
            str = ElveVia.TextData.GetText( "Colosseum", 40308 );
        }

        m_ObjTraining.SafeActive( true );
        ///探索も中は終わっていないので
        m_ObjTrainingComplete.SafeActive( false );
        m_ObjTrainingNow.SafeActive( true );
        m_LabelTrainingLeft.SafeText( string.Empty );
        m_LabelTrainingNow.SafeText( str );
    }

    /// <summary>
    /// Per-row input from the list: the team, whether it is selected, the click callback and the
    /// menu mode. OnItemShow uses the mode to choose the gadget icon flags.
    /// </summary>
    public struct Data
    {
        //リストで表示するチームのデータ
        public TeamData team;
        //選択中かどうか
        public bool isSelect;
        public Action<TeamData> onClick;
        public TeamMenuWidget.EMode mode;
    }

}
