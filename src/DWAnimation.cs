/*
 * Drives every legacy Animation component under this GameObject as one unit: play, stop, pause,
 * speed change and time jump, with the component list cached on first use. Play calls activate the
 * GameObject first. Update watches for the end of playback while m_PlayCheckEnable is armed. Start
 * arms it for an auto-playing root, and the Expire variants arm it with a destroy-or-hide choice
 * and an optional callback whose return decides whether that end step runs. With
 * m_AnimationCheckEnable set, a finished animation is kept, and the check re-arms itself the next
 * time anything starts playing.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class DWAnimation : MonoBehaviour
{
	/// <summary>
	/// When set and the root Animation plays automatically, Start arms the end check in destroy
	/// mode, so the GameObject is destroyed once no child animation is playing.
	/// </summary>
	public bool				m_AutoPlayEndDestroyEnable;

	/// <summary>
	/// Keeps the object after playback ends and lets Update re-arm the end check when playback
	/// starts again; only a callback returning true still removes it.
	/// </summary>
	public bool				m_AnimationCheckEnable;

	/// <summary>
	/// Gates JumpAnimation; Update sets it back to true when a kept animation ends or restarts.
	/// </summary>
	private bool			m_JumpEnable = true;
	public bool JumpEnable
	{
		get
		{
			return m_JumpEnable;
		}
		set
		{
			m_JumpEnable = value;
		}
	}

	/// <summary>
	/// Cached result of GetComponentsInChildren; null means not scanned yet. ResetAnimation clears
	/// it so the next access rescans the children.
	/// </summary>
	private Animation[] m_Anims;
	public Animation[] Anims
	{
		get
		{
            if (m_Anims == null)
            {
                m_Anims = GetComponentsInChildren<Animation>();
            }
			return m_Anims;
		}
	}

	private bool		m_PlayCheckEnable;
	private bool		m_EndDestroyEnable;
	/// <summary>
	/// Optional end-of-playback callback; only the Expire variants assign it, so a plain
	/// PlayAnimation leaves the previous one in place.
	/// </summary>
	private System.Func<bool>	m_PlayEndFunc;
	
	public void Awake()
	{
	}
	
	public void Start()
	{
		if(m_AutoPlayEndDestroyEnable)
        {
			if(animation.playAutomatically)
            {
				m_PlayCheckEnable  = true;
				m_EndDestroyEnable = true;
			}
		}
	}

	public virtual void Update()
	{
		//アニメーション終了チェック
		if(m_PlayCheckEnable)
        {
			if(!CheckAnimation()){
				// Decision order: destroy by default, m_AnimationCheckEnable turns that off, and a
				// callback, when present, overrides both with its return value. Example: with
				// m_AnimationCheckEnable set and a callback returning true, the object is still
				// removed.
				bool destroy = true;

				//無限ループのアニメーションの場合のみジャンプできるようにする
				if( m_AnimationCheckEnable )
                {
					destroy = false;
					m_JumpEnable = true;
				}

				//外部通知関数があるなら試してみる
				if( m_PlayEndFunc != null )
                {
					destroy = m_PlayEndFunc();
                }
				
				// Disarmed before removal so the end step runs once per playback; with
				// m_AnimationCheckEnable the else branch below can arm it again.
				m_PlayCheckEnable = false;
				if(destroy)
                {
					// m_EndDestroyEnable chooses between destroying the GameObject and only
					// deactivating it; it keeps the value from the last Start or Expire call.
					if(m_EndDestroyEnable)
                    {
						Destroy(gameObject);
                    }
					else
                    {
						gameObject.SetActive(false);
                    }
				}
			}
		}
		else
		{
			//終了時に復活させます
			if( m_AnimationCheckEnable && CheckAnimation() )
            {
				//アニメーションが開始されたのでジャンプ可能に
				m_JumpEnable = true;
				m_PlayCheckEnable = true;
			}
		}
	}

	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	//------------------------------標準プレイ----------------------------
	//--------------------------------------------------------------------
    public void ResetAnimation()
    {
        // Stops the cached components before dropping the cache; the next Anims access rescans the
        // children.
        StopAnimation();
        m_Anims = null;
    }
	public void PlayAnimation()
	{
		gameObject.SetActive(true);
		
		// Plain play disarms the end check, so nothing is destroyed or hidden when it finishes
		// unless m_AnimationCheckEnable re-arms it in Update.
		m_PlayCheckEnable  = false;
		
		if(Anims != null)
		{
			foreach(Animation animation in Anims)
			{
				animation.Play(); 
			}
		}
	}
	
	public void PlayAnimation(string animName)
	{
		gameObject.SetActive(true);
		
		m_PlayCheckEnable  = false;

		if(Anims != null)
		{
			foreach(Animation animation in Anims)
			{
				animation.Play(animName); 
			}
		}
	}
	
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	//------------------------------再生終了通知付き------------------------
	//--------------------------------------------------------------------
	public void PlayAnimationExpire(bool destroyEnable, System.Func<bool> func = null)
	{
		gameObject.SetActive(true);
		
		// Armed before playing; if no clip actually starts, the end step runs on the first Update.
		m_PlayCheckEnable  = true;
		
		m_EndDestroyEnable = destroyEnable;
		m_PlayEndFunc      = func;
		
		if(Anims != null)
		{
			foreach(Animation animation in Anims)
			{
				animation.Play(); 
			}
		}
	}
	
	public void PlayAnimationExpire(string animName, bool destroyEnable, System.Func<bool> func = null)
	{
		gameObject.SetActive(true);
		
		m_PlayCheckEnable  = true;

		m_EndDestroyEnable = destroyEnable;
		m_PlayEndFunc      = func;

		if(Anims != null)
		{
			foreach(Animation animation in Anims)
			{
				animation.Play(animName); 
			}
		}
	}

	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	//------------------------------停止処理途中経過------------------------
	//--------------------------------------------------------------------
	
	public void StopAnimation()
	{
		if(Anims != null)
		{
			foreach(Animation animation in Anims)
			{
				animation.Stop(); 
			}
		}
	}
	
	/// <summary>
	/// Freezes playback by setting every state's speed to 0 without stopping it; SpeedAnimation(1)
	/// restores the normal rate.
	/// </summary>
	public void PauseAnimation()
	{
		if(Anims != null)
        {
			foreach(Animation animation in Anims)
            {
				foreach(AnimationState state in animation)
                {
				    state.speed = 0;
				}
			}
		}
	}
	
	public void SpeedAnimation(float speed)
	{
		if(Anims != null)
        {
			foreach(Animation animation in Anims)
            {
				foreach(AnimationState state in animation)
                {
				    state.speed = speed;
				}
			}
		}
	}
	
	//--------------------------------------------------------------------
	//--------------------------------------------------------------------
	//------------------------------状態取得--------------------------------
	//--------------------------------------------------------------------
	public bool CheckAnimation()
	{
        // True as soon as any child Animation is playing; an inactive object or an empty list
        // gives false.
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }

		if(Anims != null)
		{
			foreach(Animation animation in Anims)
			{
				if(animation.isPlaying)
				{
                    return true;
				}
			}
		}

        return false;
	}

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    //------------------------------時間変更--------------------------------
    //--------------------------------------------------------------------
    public virtual void JumpAnimation(float tm)
    {
        // Moves only the Animation on this GameObject itself, not the cached children, and only
        // while it is playing; every state gets the same time tm in seconds.
        if (m_JumpEnable)
        {
			if(animation != null)
			{
				if(animation.isPlaying)
				{
					foreach(AnimationState state in animation)
					{
						state.time = tm;
					}
				}
			}
        }
    }
}
