// Stand-in for the web-view plug-in: WebView, a native page view laid over a UI widget. This build has no browser: it keeps the URL, visibility and margins and logs each page it is asked to load.
using UnityEngine;

/// <summary>
/// The page view covers the screen rectangle of the UIWidget on the same object (Resize).
/// Setting Url loads that page; nothing is loaded here, the URL is logged and kept.
/// </summary>
public class WebView : MonoBehaviour
{
	string m_Url;
	bool m_Visible;
	int m_MarginLeft;
	int m_MarginTop;
	int m_MarginRight;
	int m_MarginBottom;

	public string Url
	{
		get { return m_Url; }
		set
		{
			m_Url = value;
			Debug.Log("WebView: load " + value);
		}
	}

	public bool Visible
	{
		get { return m_Visible; }
		set { m_Visible = value; }
	}

	/// <summary>Loads the page by POST with the given body.</summary>
	public void LoadPost(string url, string postData)
	{
		m_Url = url;
		Debug.Log("WebView: post " + url);
	}

	/// <summary>Hides the view (true) or shows it again (false).</summary>
	public void Hide(bool hide)
	{
		m_Visible = !hide;
	}

	/// <summary>
	/// Sets the margins (screen pixels from each screen edge) so the view covers the widget:
	/// the widget's rectangle (centred on its object) through the camera that draws its layer
	/// (taken as screen pixels when no camera draws it).
	/// </summary>
	public void Resize()
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) return;

		float halfWidth = widget.width * 0.5f;
		float halfHeight = widget.height * 0.5f;
		Vector3 min = transform.TransformPoint(new Vector3(-halfWidth, -halfHeight, 0f));
		Vector3 max = transform.TransformPoint(new Vector3(halfWidth, halfHeight, 0f));
		foreach (Camera camera in Camera.allCameras)
		{
			if ((camera.cullingMask & (1 << gameObject.layer)) != 0)
			{
				min = camera.WorldToScreenPoint(min);
				max = camera.WorldToScreenPoint(max);
				break;
			}
		}

		m_MarginLeft = Mathf.RoundToInt(Mathf.Min(min.x, max.x));
		m_MarginBottom = Mathf.RoundToInt(Mathf.Min(min.y, max.y));
		m_MarginRight = Screen.width - Mathf.RoundToInt(Mathf.Max(min.x, max.x));
		m_MarginTop = Screen.height - Mathf.RoundToInt(Mathf.Max(min.y, max.y));
		Debug.Log("WebView: margins " + m_MarginLeft + "," + m_MarginTop + "," + m_MarginRight + "," + m_MarginBottom);
	}
}
