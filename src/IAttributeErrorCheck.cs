/*
 * One bool check on an AttributeVariable, with a drawing flag passed alongside.
 */
using UnityEngine;

public interface IAttributeErrorCheck
{
	bool IsError(AttributeVariable variable, bool drawing);
}
