/*
 * Glides a selection marker onto a new parent: SetTarget reparents it, then Update scales its
 * local position by m_MoveSpeed each frame and eases its scale back to one until it snaps into
 * place. m_MoveComplete gates that glide, and PopUp stops it and grows the marker from zero scale
 * instead.
 */
using UnityEngine;
using System.Collections;

public class BattleSelectMarker : ElveVia.CMNBehaviour
{
	public float m_MoveSpeed;

	bool m_MoveComplete;

	Transform	m_Marker;
	Vector3	m_StartLocalScale;
	float	m_SqrMagnitude;

	public void NonActive()
	{
		m_MoveComplete = true;
		m_Marker.gameObject.SetActive(false);
	}

	public void SetEnable(bool enable)
	{
		m_Marker.gameObject.SetActive(enable);
		m_MoveComplete = !enable;
	}

	public void SetTarget(Transform _parent, bool forceActivale = false)
	{
		if(!m_Marker.gameObject.activeSelf)
		{
			if(forceActivale){
				m_Marker.gameObject.SetActive(true);
			}
			m_Marker.parent		  = _parent;
			m_Marker.localPosition    = Vector3.zero;
			m_Marker.localScale       = Vector3.one;
		}
		else
		{
			m_MoveComplete       = false;
			m_Marker.parent      = _parent;
			m_StartLocalScale   = m_Marker.localScale;
		}
	}

	void Awake()
	{
		m_MoveComplete=false;
		m_Marker=transform;
	}

	void Update()
	{
		if(m_MoveComplete)
			return;

		m_Marker.localPosition *= m_MoveSpeed;

		m_SqrMagnitude = m_Marker.localPosition.sqrMagnitude;
		// The blend weight is the squared distance squared, clamped to 1, so the starting scale
		// holds while the marker is far away and fades to one only near the end; at a sqrMagnitude
		// of 0.5 the weight is 0.25.
		m_Marker.localScale = Vector3.one + (m_StartLocalScale - Vector3.one) * Mathf.Min(1, m_SqrMagnitude*m_SqrMagnitude);

		if(0.05f < m_SqrMagnitude)
			return;

		m_Marker.localPosition = Vector3.zero;
		m_Marker.localScale    = Vector3.one;
		m_MoveComplete=true;
	}

	public void PopUp()
	{
		StartCoroutine(PopUpCoroutine());
	}
	
	IEnumerator PopUpCoroutine()
	{
		this.m_MoveComplete=true;
		this.m_Marker.transform.localScale = Vector3.zero;
		
		yield return new WaitForSeconds(Random.Range(0f,0.2f) / BattleManager.DefaultGameSpeed);
		float tmpFloat=0.96f;
		while(true)
		{
			this.m_Marker.transform.localScale = Vector3.one*(1f-tmpFloat);
			// Squaring makes tmpFloat fall faster each frame (0.96, 0.92, 0.85, 0.72 and so on),
			// so the scale 1 - tmpFloat ramps up quickly until tmpFloat drops to 0.01 or below.
			tmpFloat*=tmpFloat;
			
			yield return null;
			
			if(0.01f<tmpFloat)
				continue;
			else
				break;
		}
		this.m_Marker.transform.localScale = Vector3.one;
	}
}
