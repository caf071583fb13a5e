/*
 * Implements a clickable button with separate enabled and disabled visuals and a collider that is
 * switched along with them. Awake briefly activates each visual to find its label and then
 * restores the earlier state, so SetText can write the same text to both. OnEnable samples any
 * attached animation at its last frame, then rewinds it to the first frame and stops it. The
 * extension methods let callers act on a button reference that may be null.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// クリックできるボタンオブジェクト
/// </summary>
public class CmnButton : CMNBehaviour
{
	[DisplayName("Enable")] [SerializeField]
	private GameObject m_ObjEnable;
	
	[DisplayName("Disable")] [SerializeField]
	private GameObject m_ObjDisable;
	
	/// <summary>
	/// Cached in Awake from the collider property; Enable and Disable skip it when none was found.
	/// </summary>
	private Collider m_Collider;
	
	private List<CMNUILabel> m_ListLabel = new List<CMNUILabel>();
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		m_Collider = collider;
		
		CMNUILabel _label = null;
		bool _isActive = false;
		
		if(m_ObjEnable != null)
		{
			// The state is recorded first because GetComponentInChildren skips inactive objects by
			// default, so the visual is switched on only for the lookup.
			_isActive = m_ObjEnable.activeInHierarchy;
			m_ObjEnable.SafeActive(true);
			
			_label = m_ObjEnable.GetComponentInChildren<CMNUILabel>();
			if(_label != null)
			{
				// Only the first label under each visual is collected, so at most two labels
				// receive text.
				m_ListLabel.Add(_label);
			}
			
			m_ObjEnable.SafeActive(_isActive);
		}
		
		if(m_ObjDisable != null)
		{
			_isActive = m_ObjDisable.activeInHierarchy;
			m_ObjDisable.SafeActive(true);
			
			_label = m_ObjDisable.GetComponentInChildren<CMNUILabel>();
			if(_label != null)
			{
				m_ListLabel.Add(_label);
			}
			
			m_ObjDisable.SafeActive(_isActive);
		}
	}
	
	/// <summary>
	/// 有効になったとき
	/// </summary>
	void OnEnable()
	{
		// アニメーションが無い場合はなにもしない
		if(animation == null)
		{
			// Without an Animation component there is nothing to reset.
			return;
		}
		
		// 全アニメーションの初期化処理
		foreach (AnimationState state in animation)
		{
			// 一旦有効化
			state.enabled = true;
			
			// 末尾のフレームに初期化
			state.time = state.length;
		}
		
		// 末尾フレームの状態を反映する
		animation.Sample();
		
		// グルっと回して先頭フレームに初期化
		animation.Rewind();
		
		// 再生を止める
		animation.Stop();
	}

	/// <summary>
	/// 表示を切り替える
	/// </summary>
	/// <param name="flag"></param>
	public void Active(bool flag)
	{
		this.gameObject.SafeActive(flag);
	}

	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		m_ObjEnable.SafeActive(true);
		m_ObjDisable.SafeActive(false);

		if(m_Collider != null)
		{
			m_Collider.enabled = true;
		}
	}

	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		m_ObjEnable.SafeActive(false);
		m_ObjDisable.SafeActive(true);

		if(m_Collider != null)
		{
			m_Collider.enabled = false;
		}
	}
	
	/// <summary>
	/// ボタンの有効/無効を切り替える
	/// </summary>
	public bool Value
    {
        get
        {
           return m_Flag;
        }
		
        set
        {
			// Setting Value always reapplies Enable or Disable, even if the value has not changed.
			m_Flag = value;
			
			if(m_Flag)
				Enable();
			else
				Disable();
        }
    }
	
    /// <summary>
    /// Starts as true, but the visuals are not touched until Value is set or Enable or Disable is
    /// called.
    /// </summary>
    private bool m_Flag = true;
	
	/// <summary>
	/// ボタンの文言を切り替える
	/// </summary>
    public string Text
    {
        get
        {
            return m_Text;
        }
		
        set
        {
            // Goes through SetText so the labels change together with the stored text.
            SetText(value);
        }
    }
	
    private string m_Text = string.Empty;
	
    /// <summary>
    /// テキストを設定する
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        // Stored even when no labels were found, so Text still returns it.
        m_Text = text;

        foreach(CMNUILabel _label in m_ListLabel)
        {
             _label.SafeText(text);
        }
    }
}

/// <summary>
/// CmnButton型の拡張メソッド
/// </summary>
public static class CmnButtonExtension
{
	/// <summary>
	/// 安全に表示
	/// </summary>
	/// <param name="self"></param>
	/// <param name="flag"></param>
	public static void SafeActive(this CmnButton self, bool flag)
	{
		// A null button is skipped instead of causing an exception.
		if (self != null)
		{
			self.Active(flag);
		}
	}

	/// <summary>
	/// 安全にテキストセット
	/// </summary>
	/// <param name="self"></param>
	/// <param name="text"></param>
	public static void SafeText(this CmnButton self, string text)
	{
		if (self != null)
		{
			self.SetText(text);
		}
	}
}
