using UnityEngine;

/// <summary>
/// Changes the text of the labels on this object and below it.
/// </summary>
public class UILabelChanger : MonoBehaviour
{
	public void SetData(string text)
	{
		foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
		{
			label.text = text;
		}
	}
}
