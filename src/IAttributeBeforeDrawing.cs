/*
 * Declares one void method, DrawBefore, that receives the AttributeVariable to act on.
 */
using UnityEngine;

public interface IAttributeBeforeDrawing
{
	void DrawBefore(AttributeVariable variable);
}
