/*
 * Returns a visibility bool for an AttributeVariable, given a drawing flag too.
 */
using UnityEngine;

public interface IAttributeVisible
{
	bool IsVisible(AttributeVariable variable, bool drawing);
}
