/*
 * Gives a local Vector3 position, accepts x and board alpha, and receives open-state callbacks.
 */
using UnityEngine;

public interface IDrawerRoot
{
	Vector3 GetLocalPosition();

	void SetDrawerPosition(float x, float boardAlpha);

	void OnChangeDrawerStatus(bool isOpen);

	void OnDrawerFullOpen();
}
