/*
 * Deactivates a GameObject at the end of the current frame: Begin adds or reuses this component
 * and starts a named coroutine that waits for WaitForEndOfFrame, then calls SetActive(false).
 */
using UnityEngine;
using System.Collections;

public class InactiveEndOfFrame : MonoBehaviour
{
	void OnDisable()
	{
		// Stopping by name matches Begin starting it by name; disabling the component cancels a
		// pending deactivation.
		StopCoroutine("ActiveCoroutine");
		enabled = false;
	}
	
	IEnumerator ActiveCoroutine()
	{
		yield return new WaitForEndOfFrame();
		gameObject.SetActive(false);
		
		enabled = false;
	}
	
	public static void Begin(GameObject obj)
	{
		if(obj == null) return;
		
		if(!obj.activeSelf) return;
		
		InactiveEndOfFrame effect = obj.GetComponent<InactiveEndOfFrame>();
		
		if(effect == null)
		{
			effect = obj.AddComponent<InactiveEndOfFrame>();
		}
		
		effect.enabled = true;
		
		effect.StartCoroutine("ActiveCoroutine");
	}
}
