/*
 * Gives a world-switch button one of three looks, technical, single or off, and controls whether
 * it can be tapped. SetData turns all three groups on and fills their labels, then hides the two
 * groups that don't match the mode. It enables the BoxCollider except in OFF. OnClickBtn runs the
 * UIEventTrigger's click handlers directly, and OnEnable snaps any legacy animation to its final
 * frame.
 */
using UnityEngine;
using ElveVia;
using System.IO.Compression;

/// <summary>
/// シングルモードの世界切り替えボタン
/// </summary>
public class SingleModeWorldChangeButton : CMNBehaviour
{
	/// <summary>
	/// 変更モード
	/// </summary>
	public enum EWorldChangeMode
	{
		TEHNICAL,
		SINGLE,
		OFF,
	}

	[DisplayName("オブジェクト")][BeginGroup("テクニカル")][SerializeField] private GameObject m_ObjTechnical = null;	//!< テクニカル時のオブジェクト
	[DisplayName("ラベル")][EndGroup][SerializeField] private CMNUILabel m_LabelTechnical = null;					//!< テクニカル時のラベル

	[DisplayName("オブジェクト")][BeginGroup("シングル")][SerializeField] private GameObject m_ObjSingle = null;	//!< シングル時のオブジェクト
	[DisplayName("ラベル")][EndGroup][SerializeField] private CMNUILabel m_LabelSingle = null;						//!< シングル時のラベル

	[DisplayName("オブジェクト")][BeginGroup("OFF")][SerializeField] private GameObject m_ObjOff = null;			//!< OFF時のオブジェクト
	[DisplayName("ラベル")][EndGroup][SerializeField] private CMNUILabel m_LabelOff = null;							//!< OFF時のラベル

	private UIEventTrigger m_EventTrigger = null;
	private BoxCollider m_Collider = null;

	/// <summary>
	/// ボタン押下
	/// </summary>
	public void OnClickBtn()
	{
		// 現在処理実行中のUIEventTriggerを登録
		if (m_EventTrigger == null)
		{
			m_EventTrigger = this.GetComponent<UIEventTrigger>();
		}

		if (m_EventTrigger != null)
		{
			// current is set while the onClick delegates run so that handlers can read which
			// trigger fired. It is then reset to null so later code does not see a stale trigger.
			UIEventTrigger.current = m_EventTrigger;
			EventDelegate.Execute(m_EventTrigger.onClick);
			UIEventTrigger.current = null;
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void SetData(EWorldChangeMode _mode)
	{
		// Fetched on every call. The object must carry a BoxCollider, because each mode writes its
		// enabled flag.
		m_Collider = this.gameObject.GetComponent<BoxCollider>();

		// 全ON
		GameObjectExtension.SafeActive(m_ObjTechnical, true);
		GameObjectExtension.SafeActive(m_ObjSingle, true);
		GameObjectExtension.SafeActive(m_ObjOff, true);

		UILabelExtension.SafeText( m_LabelTechnical, TextData.GetText( "SingleMode", 91300 ) );
		UILabelExtension.SafeText( m_LabelSingle, TextData.GetText( "SingleMode", 91301 ) );
		UILabelExtension.SafeText( m_LabelOff, TextData.GetText( "SingleMode", 91300 ) );


		switch (_mode)
		{
			case EWorldChangeMode.TEHNICAL:
			{
				GameObjectExtension.SafeActive(m_ObjSingle, false);
				GameObjectExtension.SafeActive(m_ObjOff, false);

				m_Collider.enabled = true;
				break;
			}

		case EWorldChangeMode.SINGLE:
			{
				GameObjectExtension.SafeActive(m_ObjTechnical, false);
				GameObjectExtension.SafeActive(m_ObjOff, false);

				m_Collider.enabled = true;
				break;
			}

		case EWorldChangeMode.OFF:
			{
				GameObjectExtension.SafeActive(m_ObjTechnical, false);
				GameObjectExtension.SafeActive(m_ObjSingle, false);

				// OFF disables the collider, so the button stops receiving taps while it shows the
				// off look.
				m_Collider.enabled = false;
				break;
			}
		}
	}

	/// <summary>
	/// 有効になったときアニメーションを終端に合わせて停止する
	/// </summary>
	private void OnEnable()
	{
		Animation anim = this.gameObject.animation;
		if (anim == null)
		{
			return;
		}

		foreach (AnimationState state in anim)
		{
			state.enabled = true;
			// Setting each state to its length and then sampling applies the last frame. Rewind
			// and Stop then halt playback, so the object rests in that end pose.
			state.time = state.length;
		}
		anim.Sample();
		anim.Rewind();
		anim.Stop();
	}
}
