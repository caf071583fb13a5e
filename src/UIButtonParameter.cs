/*
 * Lets one value of any type be attached to a button, together with a Type describing it.
 */
using UnityEngine;

using System;

/**
 * UIButtonに一つだけ自由につけられるもの
 */
public class UIButtonParameter : CEIBehaviour
{
	public object value;
	public Type type;
}
