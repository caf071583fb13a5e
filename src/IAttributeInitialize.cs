/*
 * Declares one void Initialize method, which takes an AttributeVariable argument.
 */
using UnityEngine;

public interface IAttributeInitialize
{
	void Initialize(AttributeVariable variable);
}
