/*
 * Exposes a read-only IsElement flag and returns a name string per AttributeVariable.
 */
using UnityEngine;

public interface IAttributeName
{
	bool IsElement { get; }

	string GetName(AttributeVariable variable);
}
