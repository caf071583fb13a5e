/*
 * Shows a countdown in a labeled object while HomeSeverData reports remaining time. SetData stores
 * the data and sets the title. Update then recomputes the remaining seconds every frame, and
 * SetLeftCount shows or hides the object.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// 1回押す小物（ゲリラ、ゲキレツ、あたりの開始表示）
/// </summary>
public class HomeSingleButton : CMNBehaviour	// デフォルトの MonoBehaviourから変更.
{
	[DisplayName( "ゲリラ用のゲームオブジェクト" )]
	[SerializeField] 
	private GameObject m_ObjGuerrilla;				// ゲリラに移行するまでの表示を制御するオブジェクト.
	[DisplayName( "ゲリラのタイトル" )]
	[SerializeField]
	private CMNUILabel m_LabelGuerrillaTitle;		// ゲリラタイトル触り.
	[SerializeField]
	[DisplayName( "ゲリラの値部分" )]
	private CMNUILabel m_LabelGuerrillaValue;		// ゲリラ値触り.

	private HomeScene.HomeSeverData m_ServerData;	// 自身が利用するバトル情報.

	public void SetData( HomeScene.HomeSeverData data )
	{
		m_ServerData = data;

		// 文言関連.
		m_LabelGuerrillaTitle.SafeText(TextData.GetText("Home", 62000));	// ゲリラの文言.

		// 以下は更新して行く.

		if (m_ServerData != null)
		{
			// ゲリラの残り時間算出.
			int leftSec = m_ServerData.GetGuerrillaLeftTime();
			SetLeftCount(leftSec);
			return;
		}
	}

	/// <summary>
	/// Runs every frame. With no data set nothing changes, so the object keeps whatever state it
	/// last had.
	/// </summary>
	public void Update()
	{
		if( m_ServerData != null )
		{
			// ゲリラの残り時間算出.
			int leftSec = m_ServerData.GetGuerrillaLeftTime();
			SetLeftCount(leftSec);
			return;
		}
	}

	private void SetLeftCount( int leftSec )
	{
		// 数値が異常.
		if( leftSec <= 0 )
		{
			m_ObjGuerrilla.SafeActive(false);
			return;
		}

		// 14日以上も空くなら、ゲリラ無し.
		if( leftSec > 60 * 60 * 24 * 14 )
		{
			m_ObjGuerrilla.SafeActive(false);
			return;
		}

		// 有効に設定.
		m_ObjGuerrilla.SafeActive(true);
		
		// 文言.
		m_LabelGuerrillaValue.SafeText(CMNUtil.StrFormat(TextData.GetText("Home", 62001), CMNUtil.StrTimeCountHMS(leftSec)));
	}
}
