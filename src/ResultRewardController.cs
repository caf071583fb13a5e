/*
 * Shows a reward dialog with an item list, a title chosen by the reward reason, and notice text,
 * and reports back through a callback when closed. SetData stores the callback, rebuilds the list
 * through CreateList, toggles the no-reward message and sets the texts. OnClickReturn closes the
 * window before calling that callback. ReceiveLinkPrefab sets the OK button's label when a linked
 * prefab carries a CmnButton.
 */
using UnityEngine;
using System;
using ElveVia;

public class ResultRewardController : WindowBase {

    //タイトル
    [SerializeField][DisplayName("ダイアログタイトル")]
    CMNUILabel m_uiTitle;

    // アイテムリスト
    [SerializeField][DisplayName("ListItemAdapter")]
    ListItemAdapter m_Adapter;

    // 報酬がない場合のテキスト
    [SerializeField][DisplayName("報酬がない場合テキスト")]
    CMNUILabel m_uiNotRewardMess;

    // 注意
    [SerializeField][DisplayName("注意テキスト")]
    CMNUILabel m_uiNotice;

    Action m_FuncButton = null;

    public void ReceiveLinkPrefab( LinkPrefab.SendParam param ){
        // OKボタンのテキスト設定
        var button = param.gmo.GetComponent<CmnButton>();
        if( button != null ){
            button.SetText( TextData.GetText( "System", 10105 ) );
        }
    }

    /// <summary>
    /// データ設定
    /// </summary>
    public void SetData( Cosmicball.ItemData[] itemList, Action func, AppDefine.EResultReasonType reasonType, bool win ){
        m_FuncButton = func;
        // Passing clear as true empties the adapter first, so reusing the dialog does not stack
        // old items under new ones.
        CreateList( itemList, true );

        // 報酬があるかどうか
        if (itemList != null && itemList.Length > 0) {
            m_uiNotRewardMess.gameObject.SetActive(false);
        } else {
            m_uiNotRewardMess.gameObject.SetActive(true);
        }

        m_uiNotRewardMess.SafeText(TextData.GetText("Result", 71100));

        // The default notice is set first so the point reward cases below can overwrite it.
        m_uiNotice.SafeText(TextData.GetText("Result", 71104));

        // タイトルテキスト
        switch( reasonType ){
        case AppDefine.EResultReasonType.FirstClearReward:
            {
                // 初回クリア報酬
                m_uiTitle.SafeText(TextData.GetText("Result", 71601));
                break;
            }
        case AppDefine.EResultReasonType.FreeReward:
            {
                // 無料報酬
                m_uiTitle.SafeText(TextData.GetText("Result", 71602));
            }
            break;
        case AppDefine.EResultReasonType.MoneyReward:
            {
                // 金額報酬
                m_uiTitle.SafeText(TextData.GetText("Result", 71603));
            }
            break;
        case AppDefine.EResultReasonType.RatingReward:
            {
                // レーティング報酬
                if( win ){
                    m_uiTitle.SafeText(TextData.GetText("Result", 71604));
                }
                else{
                    // 負け時の習得報酬
                    m_uiTitle.SafeText(TextData.GetText("Result", 71606));
                }
            }
            break;
        case AppDefine.EResultReasonType.PointAttainReward:
            {
                // 最大ポイント報酬(シーズン)
                m_uiTitle.SafeText(TextData.GetText("Result", 71605));
                m_uiNotice.SafeText(TextData.GetText("Result", 71105));
                break;
            }
        case AppDefine.EResultReasonType.RatingPointReward:
            {
                // レーティングポイントでの報酬
                m_uiTitle.SafeText(TextData.GetText("Result", 71605));
                m_uiNotice.SafeText(TextData.GetText("Result", 71105));
                break;
            }
        // These reasons, and any unlisted one, leave the title label's text unchanged by this
        // call.
        case AppDefine.EResultReasonType.NpcDrop:
        case AppDefine.EResultReasonType.MissionReward:
        default:
            break;
        }
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    void CreateList(Cosmicball.ItemData[] itemList, bool clear = false ){
        // Without an adapter nothing happens; a null list only clears the old entries when clear
        // is set.
        if( m_Adapter != null ){
            if( clear ){
                m_Adapter.Clear();
            }

            if( itemList != null ){
                int total = itemList.Length;

                SingleModeStageSelectReward.Data[] dataArray = new SingleModeStageSelectReward.Data[total];

                for( int i=0; i<total; i++ ){
                    // Each item is wrapped, in the same order, in a
                    // SingleModeStageSelectReward.Data entry before the adapter builds its rows.
                    dataArray[i].item = itemList[i];
                }

                m_Adapter.Create( dataArray );
            }
        }
    }

    public void OnClickReturn( ){
        // Close is called before the callback runs.
        Close( false );
        if( m_FuncButton != null )m_FuncButton();
    }
}
