using UnityEngine;

/// <summary>
/// The camera of the game world. It lives for the whole session (gamemanager and OptionUI destroy it
/// on exit), holds the world camera (gameCamera) and, once a scene's game has started
/// (GameStart), follows the local hero from above and behind at a fixed angle. Shake(0..2) shakes it
/// briefly, harder for higher levels; SetMode puts it back to the still camera of a loading scene.
/// </summary>
public class CameraMgr : BiSingleton<CameraMgr>
{
	/// <summary>
	/// How the camera looks at the hero: pitch and yaw in degrees, and the distance from the hero.
	/// </summary>
	public float m_Pitch = 45.0f;
	public float m_Yaw = 0.0f;
	public float m_Distance = 12.0f;
	/// <summary>
	/// The point on the hero the camera looks at, above its feet.
	/// </summary>
	public float m_LookHeight = 1.0f;
	/// <summary>
	/// How quickly the camera catches up with the hero (1/s); 0 or less: at once.
	/// </summary>
	public float m_FollowSpeed = 8.0f;

	/// <summary>
	/// Shake strength (units) and length (seconds) of each Shake level.
	/// </summary>
	static readonly float[] SHAKE_POWER = { 0.1f, 0.2f, 0.4f };
	static readonly float[] SHAKE_TIME = { 0.15f, 0.25f, 0.4f };

	Camera m_Camera;
	Transform m_Target;
	Vector3 m_BasePos;
	float m_ShakePower;
	float m_ShakeTime;
	float m_ShakeLeft;

	public Camera gameCamera
	{
		get
		{
			if (m_Camera == null)
				CreateCamera();
			return m_Camera;
		}
	}

	public Transform target
	{
		get { return m_Target; }
	}

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
		CreateCamera();
	}

	void CreateCamera()
	{
		if (m_Camera != null)
			return;

		m_Camera = GetComponentInChildren<Camera>();
		if (m_Camera == null)
		{
			GameObject go = new GameObject("GameCamera");
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			m_Camera = go.AddComponent<Camera>();
		}
		m_Camera.tag = "MainCamera";
	}

	/// <summary>
	/// Called when a scene starts loading: the camera stops following and stays where it is.
	/// </summary>
	public void SetMode()
	{
		m_Target = null;
		m_ShakeLeft = 0f;
		CreateCamera();
	}

	/// <summary>
	/// Called when a scene's game starts: the camera follows the local hero, starting right above
	/// it.
	/// </summary>
	public void GameStart()
	{
		CreateCamera();
		m_Target = null;
		if (gamemanager.Instance != null && gamemanager.Instance.localplayer != null)
			m_Target = gamemanager.Instance.localplayer.transform;

		m_ShakeLeft = 0f;
		if (m_Target != null)
		{
			m_BasePos = GetViewPosition(m_Target.position);
			ApplyView(m_BasePos);
		}
	}

	/// <summary>
	/// Shakes the camera; 0 is a light hit, 2 a heavy one.
	/// </summary>
	public void Shake(int nType)
	{
		int index = Mathf.Clamp(nType, 0, SHAKE_POWER.Length - 1);
		// A weaker shake does not cut a stronger one short.
		if (m_ShakeLeft > 0f && SHAKE_POWER[index] < m_ShakePower)
			return;

		if (m_Target == null && m_ShakeLeft <= 0f)
			m_BasePos = transform.position;

		m_ShakePower = SHAKE_POWER[index];
		m_ShakeTime = SHAKE_TIME[index];
		m_ShakeLeft = m_ShakeTime;
	}

	public Vector3 WorldToScreenPoint(Vector3 position)
	{
		return gameCamera.WorldToScreenPoint(position);
	}

	Vector3 GetViewPosition(Vector3 targetPos)
	{
		Quaternion rot = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
		Vector3 lookAt = targetPos + new Vector3(0f, m_LookHeight, 0f);
		return lookAt + rot * new Vector3(0f, 0f, -m_Distance);
	}

	/// <summary>
	/// Moves the manager's object; the camera sits at its origin, so both are where the view is.
	/// </summary>
	void ApplyView(Vector3 pos)
	{
		transform.position = pos;
		transform.rotation = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
	}

	void LateUpdate()
	{
		if (m_Camera == null)
			return;

		if (m_Target != null)
		{
			Vector3 want = GetViewPosition(m_Target.position);
			if (m_FollowSpeed > 0f)
				m_BasePos = Vector3.Lerp(m_BasePos, want, Mathf.Clamp01(m_FollowSpeed * Time.deltaTime));
			else
				m_BasePos = want;
		}
		else if (m_ShakeLeft <= 0f)
		{
			return;
		}

		Vector3 offset = Vector3.zero;
		if (m_ShakeLeft > 0f)
		{
			m_ShakeLeft -= Time.deltaTime;
			float power = m_ShakePower * Mathf.Clamp01(m_ShakeLeft / m_ShakeTime);
			offset = new Vector3(Random.Range(-power, power), Random.Range(-power, power), Random.Range(-power, power));
		}

		ApplyView(m_BasePos + offset);
	}
}
