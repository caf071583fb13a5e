/*
 * Masks a UITexture around one target rectangle by passing it to a material, and sizes two
 * collider objects so that the inside of the rectangle and the four bands around it take input
 * separately. GetRectFromGameObject turns a button's BoxCollider into corner-origin texture
 * coordinates, and SetInsideBox, SetOutsideBox and SetDrawRect all take that rect.
 * WaitTargetButton animates the rect in, then holds until InSide_OnClick forwards a click to the
 * button and clears the shared wait flag.
 */
using UnityEngine;
using System.Collections;
using ElveVia;

public class TutorialRectMask : CMNBehaviour 
{

	#region Serialize member
	[SerializeField]
	[DisplayName("外側の判定用のオブジェクト")]
	[DisallowNullOrEmpty]
	private GameObject m_OutSideHitCheckPrefab;

	[SerializeField]
	[DisplayName("内側判定用のオブジェクト")]
	[DisallowNullOrEmpty]
	private GameObject m_InSideHitCheckPrefab;

	[SerializeField]
	[DisplayName("使用するシェーダー")]
	private Shader m_UseShader;

	#endregion

	/// <summary>
	/// Each outer band reaches this far into the rectangle, so it overlaps the inner collider's
	/// edges by 2 units.
	/// </summary>
	private const float INNER_PADDING = 2.0f;


	private GameObject m_TargetBtn;

	private bool m_WaitForBtnClickFlag;


	/// <summary>
	/// 現在の選択範囲
	/// </summary>
	private Rect m_CurrentRect;

	public Rect CurrentRect { get { return m_CurrentRect; } }

	private UITexture m_Texture;

	public float width
	{
		get
		{
			if (m_Texture == null)
			{
				m_Texture = GetComponent<UITexture>();
			}

			return m_Texture.width;
		}
	}

    private static float MIN_H = 640f;

	public float height
	{
		get
		{
			if (m_Texture == null)
			{
				m_Texture = GetComponent<UITexture>();
			}

            // The integer division happens before the float cast, and the result is floored at
            // MIN_H. For example, width 1136 at 1024x768 gives 852, and at 1920x1080 gives 639,
            // which is raised to 640. Reading this property writes the height back to the texture.
            m_Texture.height = (int)Mathf.Max((float)(m_Texture.width * Screen.height / Screen.width), MIN_H);

			return m_Texture.height;
		}
	}

	public void Start()
	{
		if (m_Texture == null)
		{
			m_Texture = GetComponent<UITexture>();
		}

        m_Texture.height = (int)Mathf.Max((float)(m_Texture.width * Screen.height / Screen.width), MIN_H);
	}

	public void Update()
	{
	}


	/// <summary>
	/// Clearing the target makes the InSide handlers ignore input until a new target is set.
	/// </summary>
	public void OnDisable()
	{
		m_TargetBtn = null;
	}


	public IEnumerator WaitTargetButton(GameObject obj)
	{
		m_CurrentRect = GetRectFromGameObject(obj);

        if (m_Texture == null)
		{
			m_Texture = GetComponent<UITexture>();
		}

		SetInsideBox(m_CurrentRect, m_Texture);
		SetOutsideBox(m_CurrentRect, m_Texture);
		
		// A new target animates in; calling again with the current target snaps straight to the
		// rect.
		if (m_TargetBtn != obj)
		{
			float start = Time.timeSinceLevelLoad;

			Rect currentDrawRect = new Rect();
			for (float current = start; current - start < 0.25f; current = Time.timeSinceLevelLoad)
			{
				// lerpParam reaches 1 after 0.2 s. Mathf.Lerp clamps, so the last 0.05 s holds the
				// final rect while the mask shrinks from the whole texture.
				var lerpParam = (current - start) * 5;
				currentDrawRect.x = Mathf.Lerp(0.0f, m_CurrentRect.x, lerpParam);
				currentDrawRect.y = Mathf.Lerp(0.0f, m_CurrentRect.y, lerpParam);

				currentDrawRect.width = Mathf.Lerp(m_Texture.width, m_CurrentRect.width, lerpParam);
				currentDrawRect.height = Mathf.Lerp(m_Texture.height, m_CurrentRect.height, lerpParam);

				SetDrawRect(currentDrawRect, m_Texture);
				
				yield return null;
			}
		}

		SetDrawRect(m_CurrentRect, m_Texture);
		
		m_TargetBtn = obj;
		
		m_WaitForBtnClickFlag = true;
		
		// Only InSide_OnClick clears the flag, so this waits for a click inside the rect.
		while (m_WaitForBtnClickFlag)
		{
			yield return null;
		}
		
		m_TargetBtn = null;
	}


	/// <summary>
	/// Runs the same animation without waiting for a click. It animates for every non-null obj; a
	/// null obj gives a zero rect, which is set at once.
	/// </summary>
	public IEnumerator AttentionTargetButton(GameObject obj)
	{
		m_CurrentRect = GetRectFromGameObject(obj);

        if (m_Texture == null)
		{
			m_Texture = GetComponent<UITexture>();
		}
		
		SetInsideBox(m_CurrentRect, m_Texture);
		SetOutsideBox(m_CurrentRect, m_Texture);

		float start = Time.timeSinceLevelLoad;
		
		if (obj != null)
		{
			Rect currentDrawRect = new Rect();
			for (float current = start; current - start < 0.25f; current = Time.timeSinceLevelLoad)
			{
				var lerpParam = (current - start) * 5;
				currentDrawRect.x = Mathf.Lerp(0.0f, m_CurrentRect.x, lerpParam);
				currentDrawRect.y = Mathf.Lerp(0.0f, m_CurrentRect.y, lerpParam);

				currentDrawRect.width = Mathf.Lerp(m_Texture.width, m_CurrentRect.width, lerpParam);
				currentDrawRect.height = Mathf.Lerp(m_Texture.height, m_CurrentRect.height, lerpParam);

				SetDrawRect(currentDrawRect, m_Texture);
				
				yield return null;
			}
		}

		SetDrawRect(m_CurrentRect, m_Texture);
		
		m_TargetBtn = obj;
	}


	/// <summary>
	/// ゲームオブジェクトからマスク用の座標に変換する　親子の場合は親の大きさは無視する
	/// </summary>
	private Rect GetRectFromGameObject(GameObject obj)
	{
		if (obj == null)
		{
			return new Rect(0, 0, 0, 0);
		}

		var collider = obj.GetComponent<BoxCollider>();

		if (collider == null)
		{
			return new Rect(0, 0, 0, 0);
		}
		
		var sourceCenter = collider.center;
		var sourceSize = collider.size;
		
		var root = SceneBase.Instance.m_UIRoot;

		var matrix = obj.transform.worldToLocalMatrix;
		var pt = matrix.GetColumn(3);
		var rt = root.transform.worldToLocalMatrix;

		// This is the ratio of the root's world-to-local x/y scale to the object's. For an
		// unrotated object, subtracting the object's translation column times this ratio moves the
		// collider center by the object's position in root units.
		var sub_scale = new Vector2(rt.GetColumn(0).x / matrix.GetColumn(0).x, rt.GetColumn(1).y / matrix.GetColumn(1).y);

		sourceCenter.x -= pt.x * sub_scale.x;
		sourceCenter.y -= pt.y * sub_scale.y;

		sourceSize.x *= sub_scale.x;
		sourceSize.y *= sub_scale.y;
		
		var width = root.minimumWidth;
        var height = (int)Mathf.Max((float)(width * Screen.height / Screen.width), MIN_H);
		
		sourceSize.x = Mathf.Abs(sourceSize.x);
		sourceSize.y = Mathf.Abs(sourceSize.y);
		
		// Converts center-origin coordinates to corner-origin ones. With root width 1136, height
		// 640, center (0,0) and size (200,100), the rect is (468, 270, 200, 100).
		var rect = new Rect(sourceCenter.x + width * 0.5f - sourceSize.x * 0.5f,
		                    sourceCenter.y + height * 0.5f - sourceSize.y * 0.5f,
		                    sourceSize.x, sourceSize.y);
		
		return rect;
	}

	private void SetDrawRect(Rect r, UITexture uiTex)
	{
		// The material is built once from m_UseShader's name and then reused. The shader gets the
		// color, the texture size and the rect in the same corner-origin units.
		var mat = uiTex.material;
		if (mat == null)
		{
			mat = new Material(Shader.Find(m_UseShader.name));
			uiTex.material = mat;
		}

		uiTex.enabled = false;
		mat.SetColor("_Color", uiTex.color);
		mat.SetFloat("_Width", uiTex.width);
		mat.SetFloat("_Height", uiTex.height);
		mat.SetVector("_Rect", new Vector4(r.x, r.y, r.width, r.height));
		uiTex.enabled = true;
	}


	private void SetInsideBox(Rect r, UITexture uiTex)
	{
        float w = uiTex.width;
		float h = uiTex.height;

		var col = m_InSideHitCheckPrefab.GetComponent<BoxCollider>();

		col.size = new Vector3(r.width, r.height, 0);
		// Converts back to center-origin: rect (468,270,200,100) on a 1136x640 texture gives
		// center (0,0).
		col.center = new Vector3(r.x + r.width * 0.5f - w * 0.5f, r.y + r.height * 0.5f - h * 0.5f, 0.0f);
	}


	private void SetOutsideBox(Rect r, UITexture uiTex)
	{
		// Needs at least four BoxColliders, ordered as labelled. With rect y 270, height 100 and h
		// 640, the first band spans -320 to -48 and the second 48 to 320.
		var boxes = m_OutSideHitCheckPrefab.GetComponents<BoxCollider>();

		float w = uiTex.width;
		float h = uiTex.height;

		// top
		boxes[0].size = new Vector3(w, r.y + INNER_PADDING, 0);
		boxes[0].center = new Vector3(0, (r.y * 0.5f) + (0.5f * INNER_PADDING) - h * 0.5f, 0);

		// bottom
		boxes[1].size = new Vector3(w, h - r.y - r.height + INNER_PADDING, 0);
		boxes[1].center = new Vector3(0, (r.y + r.height) * 0.5f - (0.5f * INNER_PADDING), 0);

		// left
		boxes[2].size = new Vector3(r.x + INNER_PADDING, h, 0);
		boxes[2].center = new Vector3((r.x * 0.5f) + (0.5f * INNER_PADDING) - w * 0.5f, 0, 0);

		// right
		boxes[3].size = new Vector3(w - r.x - r.width + INNER_PADDING, h, 0);
		boxes[3].center = new Vector3((r.x + r.width) * 0.5f - (0.5f * INNER_PADDING), 0, 0);
	}
	

	public void OutSide_OnPress()
	{
	}


	public void OutSide_OnClick()
	{
	}
	
	
	public void InSide_OnPress()
	{
		if (m_TargetBtn == null)
		{
			return;
		}
		
		// Forwards the press as a message and through any UIEventTrigger; a press does not end the
		// wait.
		m_TargetBtn.SendMessage("OnPress", true);
		
		var trigger = m_TargetBtn.GetComponent<UIEventTrigger>();
		
		if (trigger != null)
		{
			EventDelegate.Execute(trigger.onPress);
		}
	}
	
	
	public void InSide_OnClick()
	{
		if (m_TargetBtn == null)
		{
			return;
		}

		m_TargetBtn.SendMessage("OnClick");

		var trigger = m_TargetBtn.GetComponent<UIEventTrigger>();

		if (trigger != null)
		{
			EventDelegate.Execute(trigger.onClick);
		}
		
		// Releases WaitTargetButton. With no target, the early return leaves the flag set.
		m_WaitForBtnClickFlag = false;
	}
}
