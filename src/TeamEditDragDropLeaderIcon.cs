/*
 * A draggable leader icon that, whenever a drag ends, animates back to the local position it had
 * at Start; its other drag and press overrides just defer to UIDragDropItem.
 */
using UnityEngine;

public class TeamEditDragDropLeaderIcon : UIDragDropItem
{
	private Vector3			m_FirstPos;
	private LerpAnimation	m_LerpAnimation;

	#region unity methods

	protected override void Start()
	{
		base.Start();

		// Captured once, so every later drop returns to this same starting spot.
		m_FirstPos = transform.localPosition;
	}

	#endregion


	#region unity's dragdrop methods

	protected override void OnDragStart()
	{
		base.OnDragStart();
	}

	protected override void OnDrag( Vector2 delta )
	{
		base.OnDrag( delta );
	}

	protected override void OnDragEnd()
	{
		base.OnDragEnd();

		SetBackAnimation();
	}

	protected override void OnPress( bool isPress )
	{
		base.OnPress( isPress );
	}

	#endregion


	#region private methods

	private void SetBackAnimation()
	{
		if( m_LerpAnimation == null )
		{
			// Added on the first drag end and reused afterwards.
			m_LerpAnimation = gameObject.AddComponent<LerpAnimation>();
		}
		m_LerpAnimation.SetData( LerpAnimation.EMode.Local, m_FirstPos, Vector3.one, 0.15f, 0.03f );
	}

	#endregion
}
