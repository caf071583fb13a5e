/*
 * Declares one void method, DrawAfter, that receives the AttributeVariable to act on.
 */
using UnityEngine;

public interface IAttributeAfterDrawing
{
	void DrawAfter(AttributeVariable variable);
}
