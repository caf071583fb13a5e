/*
 * Maps an AttributeVariable to a tooltip string through one method.
 */
using UnityEngine;

public interface IAttributeTooltip
{
	string GetTooltip(AttributeVariable variable);
}
