/*
 * Every button closes the window. Awake hooks each child UIButton to OnClickButton with an index,
 * and OnClickButton ignores that index.
 */
using UnityEngine;
using System;

/**
 * 汎用ダイアログ.
 */
public class SimpleDialog : WindowBase
{
	public override void Awake()
	{
         base.Awake();
		int		i	= 0;
		// GetComponentsInChildren skips inactive children by default, so only buttons active at
		// Awake are hooked. Indices follow the search order: three buttons get 0, 1 and 2.
		foreach (UIButton buttonCollider in transform.GetComponentsInChildren<UIButton>()) {
			EventDelegate ed	= new EventDelegate();
			ed.target			= this;
			ed.methodName		= "OnClickButton";
			UIButtonParameter param	= buttonCollider.gameObject.GetComponent<UIButtonParameter>();
			if (param == null) { param = buttonCollider.gameObject.AddComponent<UIButtonParameter>(); }
			param.value				= i++;
			ed.parameters[0].obj	= param;
			ed.parameters[0].field	= "value";
			EventDelegate.Add(buttonCollider.onClick, ed);
		}
	}

	public void OnClickButton(System.Object value)
	{
		Close(false);
	}


}
