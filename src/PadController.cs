using UnityEngine;

/// <summary>
/// The virtual pad under the left thumb ("Bot_Left/Ani_2/PadController" of the town and dungeon screens; its class
/// did not come with the source). A drag moves the stick from the pad's centre, up to `radius` screen units; the
/// stick's offset over the radius is gamemanager.padaxis, which Player.processmoving turns into a camera-relative
/// walk. Letting go of the pad puts the stick back.
/// </summary>
public class PadController : MonoBehaviour
{
	public float radius = 100f;

	Vector2 m_Offset;

	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			m_Offset = Vector2.zero;
			gamemanager.Instance.padaxis = Vector2.zero;
		}
	}

	void OnDrag(Vector2 delta)
	{
		m_Offset += delta;
		if (m_Offset.magnitude > radius)
			m_Offset = m_Offset.normalized * radius;
		gamemanager.Instance.padaxis = m_Offset / radius;
	}
}
