/*
 * State for pooled objects. Resume reactivates the object, records its prefab's instance ID and
 * restarts effects; PreSuspend flags the object as destroyed and hides it; Suspend clears its
 * particles.
 */
using UnityEngine;

public class PrefabReuse : MonoBehaviour
{
	// Instance ID
	private int id;
	public int Id
	{
		get { return id; }
	}
	
	private bool isDestroy;
	public bool IsDestroy
	{
		get { return isDestroy; }
	}


	void Awake()
	{
		id = 0;
		isDestroy = false;
		behaviour = null;
	}

	public void Resume(GameObject prefab)
	{
		isDestroy = false;
		gameObject.SetActive(true);

		id = prefab.GetInstanceID();

		// The first Resume only gathers particle systems and behaviours, including inactive ones;
		// later calls replay playOnAwake particles and resend Start.
		if (particles == null)
		{
			particles = GetComponentsInChildren<ParticleSystem>(true);
		}
		else
		{
			foreach (var p in particles)
			{
				if (p.playOnAwake)
				{
					p.Play(false);
				}
			}
		}
		if (behaviour == null)
		{
			behaviour = GetComponentsInChildren<ElveVia.CMNBehaviour>(true);
		}
		else
		{
			foreach (var b in behaviour)
			{
				// GetComponentsInChildrenではStartが重複してしまいずれる
				b.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void PreSuspend()
	{
		isDestroy = true;
		gameObject.SetActive(false);
	}

	public void Suspend()
	{
		
		// Needs the particles gathered by an earlier Resume; before that the array is null.
		foreach (var p in particles)
		{
			p.Clear(false);
		}
	}
	
	private ElveVia.CMNBehaviour[] behaviour;
	private ParticleSystem[] particles;
}
