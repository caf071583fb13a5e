/*
 * Top window for the hospital, built on AppWindowBase.
 */
using UnityEngine;

using Cosmicball;

/**
 *	@brief	病院トップコントローラ
 */
public class HospitalController : AppWindowBase 
{
	public void SetData()
	{
		
	}
}
