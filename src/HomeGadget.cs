/*
 * Holds the home screen's mission, info and box badges along with the callbacks their buttons
 * invoke. Each badge comes from an inspector field, or is replaced when its prefab finishes
 * spawning. The Set methods store a callback and either show a count clamped to 99 or hide the
 * badge when the count is zero or less.
 */
using System;

using UnityEngine;

/// <summary>
/// ホーム画面にあるガジェットを集約。
/// </summary>
public class HomeGadget : ElveVia.CMNBehaviour
{
	[SerializeField]
    [DisplayName("Missionボタンバッジ")]
	private Badge m_MissionBadge;

	[SerializeField]
    [DisplayName("Infoボタンバッジ")]
	private Badge m_InfoBadge;

	[SerializeField]
    [DisplayName("Boxボタンバッジ")]
	private Badge m_BoxBadge;

	/// <summary>
	/// Invoked by the press handlers; while a callback is null, pressing its button does nothing.
	/// </summary>
	public System.Action m_OnBoxClickFunc;
	public System.Action m_OnMissionClickFunc;
	public System.Action<string> m_OnInfoClickFunc;

	/// <summary>
	/// ミッションボタンが押下された時の処理
	/// </summary>
	public void OnPressMission()
	{
		if(m_OnMissionClickFunc != null)
			m_OnMissionClickFunc();
	}

	/// <summary>
	/// インフォボタンが押下された時の処理
	/// </summary>
	public void OnPressInfo()
	{
		// The callback receives the request URL for the info index.
		if(m_OnInfoClickFunc != null)
			m_OnInfoClickFunc(HttpMsgPackRequest.GetRequestUrl("info/Index/"));
	}

	/// <summary>
	/// ボックスボタンが押下された時の処理
	/// </summary>
	public void OnPressBox()
	{
		if(m_OnBoxClickFunc != null)
			m_OnBoxClickFunc();
    }

	/// <summary>
	/// Prefab生成完了受信。
	/// </summary>
	/// <param name="_param"></param>
	public void OnCreateMissionBadge(LinkPrefab.SendParam _param)
	{
		// Replaces the inspector-assigned badge with the spawned one. If the spawned object has no
		// Badge, the field becomes null and later Set calls skip the badge.
		m_MissionBadge = _param.gmo.GetComponent<Badge>();
	}
	public void OnCreateInfoBadge(LinkPrefab.SendParam _param)
	{
		m_InfoBadge = _param.gmo.GetComponent<Badge>();
	}
	public void OnCreateBoxBadge(LinkPrefab.SendParam _param)
	{
		m_BoxBadge = _param.gmo.GetComponent<Badge>();
	}

	/// <summary>
	/// ミッション進行中の件数を設定する。
	/// </summary>
	/// <param name="_datas"></param>
	/// <param name="func">マークが押下された時が呼び出す関数</param>
	public void SetMissionBadge(int _datas, System.Action func = null)
	{
        // A null func keeps the previous callback, unlike SetInfoBadge, which always overwrites
        // it.
        if(func != null)
			m_OnMissionClickFunc = func;

		// With no badge the count is dropped rather than kept for later. Counts are clamped: 150
		// shows as 99, and 0 or a negative count hides the badge.
		if(m_MissionBadge != null)
		{
		    if (_datas > 0) {
			    if (_datas >= 99) {
				    _datas = 99;
			    }
		        m_MissionBadge.Enable();
				m_MissionBadge.SetData(_datas, _datas);
			} else {
		        m_MissionBadge.Disable();
		    }
		}
	}

	/// <summary>
	/// Info件数を設定
	/// </summary>
	/// <param name="_datas">件数</param>
	/// <param name="_clickAcion">マークが押下された時が呼び出す関数</param>
	/// <param name="setText"></param>
	public void SetInfoBadge(int _datas,System.Action<string> _clickAcion, string setText = null)
	{
		// Always overwritten, so passing null clears the info press handler.
		m_OnInfoClickFunc = _clickAcion;

		if(m_InfoBadge != null)
		{
            if (_datas > 0) {
                if (_datas >= 99) {
                    _datas = 99;
                }
                m_InfoBadge.Enable();
                m_InfoBadge.SetData(_datas, _datas, setText);
            } else {
                m_InfoBadge.Disable();
            }
		}
	}

	/// <summary>
	/// プレゼントBOX内のプレゼント数設定。
	/// </summary>
	/// <param name="_datas"></param>
	/// <param name="func">マークが押下された時が呼び出す関数</param>
	public void SetBoxBadge(int _datas, System.Action func = null)
	{
        // Follows the same callback and clamping rules as SetMissionBadge.
        if (func != null)
			m_OnBoxClickFunc = func;

		if(m_BoxBadge != null)
		{
		    if (_datas > 0) {
		        if (_datas >= 99) {
		            _datas = 99;
		        }
		        m_BoxBadge.Enable();
		        m_BoxBadge.SetData(_datas, _datas);
		    } else {
		        m_BoxBadge.Disable();
		    }
		}
	}
}
