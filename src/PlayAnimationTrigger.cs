/*
 * Plays legacy Animation clips in response to input messages (press, click, long press) and to
 * animation events that carry a key. Each trigger owns an array of targets. InvokeAnimationTrigger
 * walks that array, skips targets lacking an Animation or clip name, and starts each clip in its
 * chosen mode. Lists for animation events are kept in a HashList keyed by name and matched against
 * the event's string. Each entry point does nothing while the component is disabled.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

//=========================================================
/**
アニメーションを再生する
*/
//=========================================================
[AddComponentMenu("DWLibrary/Play Animation Trigger")]
public class PlayAnimationTrigger :CMNBehaviour
{
    //-------------------------------------------------
	[DisplayName("On Press")]
	[SerializeField]
	AnimationTarget[] m_OnPress = new AnimationTarget[1];
    
   	[DisplayName("On Click")]
	[SerializeField]
	AnimationTarget[] m_OnClick = new AnimationTarget[1];
	
	[DisplayName("On Long Press")]
	[DrawNotification]
	[SerializeField]
	AnimationTarget[] m_OnLongPress = new AnimationTarget[1];
	
	[DisplayName("On Animation Event")]
	[Tooltip("AnimationのイベントでOnAnimationEvent(string)を呼び出すようにしてください。\n引数に渡したstringと同じ名前のキーが存在すれば、関連付けられたアニメーションが再生されます。")]
	[SerializeField]
	AnimationTargetList m_OnAnimationEvent = new AnimationTargetList();
	   
	//-------------------------------------------------
	[Serializable]
	public class AnimationTarget
	{
	    public Animation target;
	    
	    [CallFunction("~/DrawAnimationName",false)]
	    [DisplayName("再生するアニメーション名")]
	    public string animationName;
	    
	    [DisplayName("再生モード")]
	    public PlayMode mode = PlayMode.Reset;
	    
	    public bool isValid
		{
			// A target counts only when it has both an Animation component and a non-empty clip
			// name.
			get	{ return ( null != target ) && string.IsNullOrEmpty( animationName ) == false ; }
		}
	}
	
	//-------------------------------------------------
	[Serializable]
	public class NamedAnimationTarget
	{
	    [HashListKey(true)]
		public string name;
		
		[DisplayName("ターゲット一覧")]
		public AnimationTarget[] list = new AnimationTarget[0]; 
	}
	
	//-------------------------------------------------
	[Serializable]
	public class AnimationTargetList : HashList<NamedAnimationTarget>{}
	
	//-------------------------------------------------
    public enum PlayMode
	{
		[Tooltip("現在再生中のアニメーションをリセットしてから再生します")]
		Reset = 0, 
		[Tooltip("現在再生中のアニメーションとブレンドして再生します")]
		Blend,
		[Tooltip("現在再生中のアニメーションが全て停止するのを待ってから再生します")]
		Queue, 
	}

	//-------------------------------------------------
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	class DrawNotificationAttribute : System.Attribute,IAttributeBeforeDrawing
	{
	    public void DrawBefore(AttributeVariable variable)
	    {
	        
	    }
	}  
    
    //-------------------------------------------------
    // 有効なターゲットを持っているか？
    //-------------------------------------------------
    public static bool IsValid(AnimationTarget[] list)
    {
        foreach( AnimationTarget a in list )
        {
            if ( a.isValid ) 
            {
                return true;
            }
        }
        return false;
    }
    
    void Start()
    {
    }

	void OnPress(bool press)
	{
		if (!enabled)
		{
			return;
		}

		// Only the press-down message triggers; the release (press == false) is ignored.
		if (press)
		{
			InvokeAnimationTrigger( m_OnPress );
		}
	}
	
	void OnClick()
	{
		if (!enabled)
		{
			return;
		}

		InvokeAnimationTrigger( m_OnClick );
	}

	void OnLongPress()
	{
		if (!enabled)
		{
			return;
		}

		InvokeAnimationTrigger( m_OnLongPress );
	}
    
    void OnAnimationEvent( string key )
	{
		if (!enabled)
		{
			return;
		}

		// Every entry whose name equals the key fires, not just the first. The == comparison is
		// ordinal and case-sensitive.
		foreach( NamedAnimationTarget animTarget in m_OnAnimationEvent )
		{
		    if( animTarget.name == key )
		    {
		        InvokeAnimationTrigger( animTarget.list );
		    }
		}
	}

	
    //-------------------------------------------------
    // 全てのトリガーアニメーションを実行
    //-------------------------------------------------
	void InvokeAnimationTrigger( AnimationTarget[] list )
	{
		if (!enabled)
		{
			return;
		}
		
		foreach( AnimationTarget animTarget in list )
		{
			if ( animTarget.isValid )
			{ 
				switch( animTarget.mode )
				{
				case PlayMode.Blend:
					animTarget.target.Blend( animTarget.animationName );
					break;
				case PlayMode.Queue:
					animTarget.target.PlayQueued( animTarget.animationName );
					break;
				case PlayMode.Reset:
				// Any mode value other than Blend or Queue behaves like Reset.
				default:
					// A clip that is already playing is rewound, sampled at that pose and stopped
					// before Play, so the new clip starts from a reset pose rather than from the
					// old state.
					if ( animTarget.target.isPlaying )
					{
						animTarget.target.Rewind();
						animTarget.target.Sample();
						animTarget.target.Stop();
					}
					animTarget.target.Play( animTarget.animationName );
					break;
				}
			}
		} 
	}
    
    /// <summary>
    /// Each list checks only its first valid target, and a later list is checked only while the
    /// result is still false. Example: if m_OnPress's first valid target is idle but its second is
    /// playing, the result stays false unless a click or long-press target is playing.
    /// Animation-event targets are not consulted.
    /// </summary>
    public bool IsPlaying()
    {
        bool result = false;
        
        if( null != m_OnPress )
        {   
            foreach( AnimationTarget animTarget in m_OnPress )
            {
                if ( animTarget.isValid )
                {
                    result = animTarget.target.isPlaying;
                    break;
                }
            }
        }
        if( null != m_OnClick && false == result )
        {
            foreach( AnimationTarget animTarget in m_OnClick )
            {
                if ( animTarget.isValid )
                {
                    result = animTarget.target.isPlaying;
                    break;
                }
            }
        }
        if( null != m_OnLongPress && false == result )
        {
            foreach( AnimationTarget animTarget in m_OnLongPress )
            {
                if ( animTarget.isValid )
                {
                    result = animTarget.target.isPlaying;
                    break;
                }
            }
        }
        
        return result;
    }
}
