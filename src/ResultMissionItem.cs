/*
 * Shows one mission row on the result screen and plays its clear effect. ReceiveLinkPrefab must
 * run before SetData, because SetData switches the tab it finds. SetData fills the labels and
 * stores the clear state and callback. StartAnim later reads that state and either plays the clear
 * animation and sound or finishes at once. Each branch of StartAnim ends by invoking the stored
 * callback, if there is one; in the animated case this waits until the clip stops, so a caller can
 * chain rows one after another.
 */
using UnityEngine;
using ElveVia;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResultMissionItem : CMNBehaviour {

    // ナンバー
    [SerializeField][DisplayName("ミッションナンバー")]
    CMNUILabel m_LabelNumber;

    // 内容
    [SerializeField][DisplayName("ミッション内容")]
    CMNUILabel m_LabelContent;

    // 結果
    [SerializeField][DisplayName("ミッション結果")]
    CMNUILabel m_LabelResult;

    TabButton m_TabClear;
    Animation m_AnimClear;

    // クリア時のアニメーション名
    [SerializeField][DisplayName("クリアアニメーション名")]
    string m_AnimClearName = string.Empty;

    // クリア済み時のアニメーション名
    [SerializeField][DisplayName("クリア済みアニメーション名")]
    string m_AnimClearedName = string.Empty;

    Action m_FuncAnimEnd;

    /// <summary>
    /// Clear state as an AppDefine.EResultMissionClearType value cast to int; SetData and StartAnim
    /// both branch on it.
    /// </summary>
    int m_Clear;

    // ミッション順番
    public int Number{get{ return m_Number; } set{ m_Number = value; }}
    int m_Number;

    public void ReceiveLinkPrefab( LinkPrefab.SendParam param ){
        m_TabClear = param.gmo.GetComponentInChildren<TabButton>();
        m_AnimClear = param.gmo.GetComponentInChildren<Animation>();
    }

    public void SetData( string _label, int _clear, string _result, Action _funcAnimEnd ){
        m_Clear = _clear;
        m_FuncAnimEnd = _funcAnimEnd;

        // Number is zero-based but shown one-based: Number 0 fills the format with "1".
        m_LabelNumber.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71501 ), (m_Number + 1).ToString() ) );
        m_LabelContent.SafeText( _label );

        // Already-cleared rows show the tab on and no result text. Any other state shows the
        // result text and the tab off, so a Clear row starts off until StartAnim switches it on.
        if( _clear == (int)AppDefine.EResultMissionClearType.Cleared ){
            // クリアの場合リザルトのラベルは表示しない
            m_LabelResult.gameObject.SafeActive( false );
            m_TabClear.OnOffActiveChange( true, false );
        } else {
            m_LabelResult.SafeText( CMNUtil.StrFormat( TextData.GetText( "Result", 71500 ), _result ) );
            m_TabClear.OnOffActiveChange( false, false );
        }
    }

    public bool isPlay(){
        return m_AnimClear.isPlaying;
    }

    // アニメーションスタート
    public void StartAnim(){
        if( m_Clear == (int)AppDefine.EResultMissionClearType.Cleared ){
            // クリア時はアニメーションしない
            if( m_FuncAnimEnd != null ){
                m_FuncAnimEnd.Invoke();
            }
        }
        else if( m_Clear == (int)AppDefine.EResultMissionClearType.Clear ){
            // 直前までクリアしていなかった場合、クリアアニメーションを行う
            m_TabClear.OnOffActiveChange( true, false );
            m_AnimClear.Play( m_AnimClearName );
            StartCoroutine( yieldAnimEnd() );

            ElveVia.SEPlayer.PlayOneShot( "se_058_mission_clear", 1.0f, 1.0f);
        }
        else{
            // 未クリアの場合はすぐに終了
            if( m_FuncAnimEnd != null ){
                m_FuncAnimEnd.Invoke();
            }
        }
    }

    // アニメーション終了
    public IEnumerator yieldAnimEnd(){

        // Polls once per frame until the clip stops, then hands control back through the callback.
        while( m_AnimClear.isPlaying ){
            yield return null;
        }

        if( m_FuncAnimEnd != null ){
            m_FuncAnimEnd.Invoke();
        }

        yield break;
    }
}
