/*
 * Wraps one ParticleSystem with play, stop, pause and resume controls. From Start on, every Update
 * destroys this GameObject once the system and its children have no live particles.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DWParticleSystem : MonoBehaviour
{
	[DisplayName("パーティクルシステム")]
	public ParticleSystem	m_ParticleSystem;

	[DisplayName("自動再生")]
	public bool				m_AutoPlayEnable;

	private bool			m_PlayCheckEnable;
	
	//-----------------------------------
	public void Start()
	{
		m_PlayCheckEnable = true;
		
		if(m_AutoPlayEnable)
		{
			Play();
		}
	}
	
	public virtual void Update()
	{
		if(m_PlayCheckEnable)
		{
			if(m_ParticleSystem != null)
            {
				if(!m_ParticleSystem.IsAlive(true))
                {
                    Destroy(gameObject);
                }
			}
		}
	}

	// 再生
	public void Play()
	{
		if(null != m_ParticleSystem)
		{
			// Deactivating, clearing and stopping before reactivating makes every Play restart
			// from an empty system.
			m_ParticleSystem.gameObject.SafeActive(false);
            m_ParticleSystem.Clear();
            m_ParticleSystem.Stop();
			m_ParticleSystem.gameObject.SafeActive(true);
			m_ParticleSystem.Play();
		}
	}
	
	public void Stop()
	{
		if (null != m_ParticleSystem)
		{
            m_ParticleSystem.Stop();
            m_ParticleSystem.Clear();
		}
	}

	/// <summary>
	/// Unlike Stop, this leaves the existing particles alive to finish, and Update then destroys
	/// the object when the last one dies.
	/// </summary>
	public void Close()
	{
		if(null != m_ParticleSystem)
		{
			m_ParticleSystem.Stop();
		}
	}

	public void Pause()
	{
		if (null != m_ParticleSystem)
		{
			m_ParticleSystem.Pause();
		}
	}

	public void Resume()
	{
		if (null != m_ParticleSystem)
		{
			m_ParticleSystem.Play();
		}
	}
}
