/*
 * Scrolls a single label leftward across a strip m_Width wide and cycles through a list of
 * distinct messages. AddText queues messages, Update moves the label and wraps it back to the
 * right edge, and OnEndTextMove then shows the next message. Clear empties the list and resets the
 * index and the label position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElveVia;

/// <summary>
/// MarqueeWidgetを管理するクラス
/// </summary>
public class MarqueeWidget : WindowBase
{
	[SerializeField]private CMNUILabel m_Label;
	[SerializeField]private float m_Speed = 150f;
	[SerializeField]private float m_Width = 1196f;

	private List<string> m_MessageList;
	private int m_MessageIdx;

	public string Text
	{
		set
		{
		}
	}

	/// <summary>
	/// テキストを追加
	/// </summary>
	public void AddText(string text)
	{
		if(m_MessageList == null){
			m_MessageList = new List<string>();
		}
		// The first message queued is shown at once; later ones appear in turn.
		if(m_MessageList.Count == 0){
			m_Label.SafeText(text);
		}
		// Duplicate texts are not queued again.
		if(!m_MessageList.Contains(text))
			m_MessageList.Add(text);
	}

	/// <summary>
	/// メッセージ削除
	/// </summary>
	public void Clear()
	{
		if(m_MessageList != null)
		{
			m_MessageList.Clear();
		}

		m_Label.SafeText(string.Empty);
		m_MessageIdx = 0;

		if(m_Label != null)
		{
			Vector3 pos = m_Label.transform.localPosition;
			pos.x = m_Width * 0.5f;
			m_Label.transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Awakeです
	/// </summary>
	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected void Update()
	{
		if(m_MessageList == null || m_MessageList.Count <= 0)return;
		if(m_Label == null)return;

		Vector3 tempPos = m_Label.transform.localPosition;

		tempPos.x -= m_Speed * Time.deltaTime;

		// Wraps once the label's right end passes the left edge, e.g. with width 1196 it jumps
		// back to x=598.
		if(tempPos.x + m_Label.printedSize.x < -m_Width * 0.5f)
		{
			tempPos.x = m_Width * 0.5f;
			OnEndTextMove();
		}

		m_Label.transform.localPosition = tempPos;
	}
	/// <summary>
	/// 端まで行って戻る時に呼ばれる
	/// </summary>
	private void OnEndTextMove()
	{
		if(m_MessageList == null || m_MessageList.Count <= 0)return;

		m_MessageIdx++;
		// The index wraps around, e.g. with 3 messages index 2 advances to 0.
		m_MessageIdx = m_MessageIdx % m_MessageList.Count;
		m_Label.SafeText(m_MessageList[m_MessageIdx]);
	}

	/// <summary>
	/// 表示時の機能
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 非表示時の機能
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
