/*
 * Pairs a bool test, IsReplace, with a DrawReplace method on an AttributeVariable.
 */
using UnityEngine;

public interface IAttributeReplaceDrawing
{
	bool IsReplace(AttributeVariable variable);

	void DrawReplace(AttributeVariable variable);
}
