/*
 * Flies a UI particle from the object's start position along a cubic Bezier curve to a randomized
 * point near Target, then spawns a hit effect there and deactivates itself. Each enable runs
 * Ready, which resets the position and timer, attaches the travel particle and calls Go to choose
 * EndPos. Update advances the flight over one second.
 */
using System;
using UnityEngine;

public class RaidBossHitUIEffect : MonoBehaviour
{
	public Vector3 EndPos;
	Vector3 BasePos;

	public GameObject[] m_BezierCurvePos;		// 베지어선 위치

	public float MoveTime = 1.0f;
	float fTime = 0;

	public int particleIndex;

	bool m_bReady = true;
	GameObject m_Particle;
	public GameObject Target;

	void Awake()
	{
		BasePos = transform.position;
	}

	void OnEnable()
	{
		Ready();
	}

	void Ready()
	{
		transform.position = BasePos;
		fTime = 0;
		m_bReady = true;

		GameObject original = Resources.Load("RaidBossEffect0" + particleIndex.ToString()) as GameObject;

		if(original != null)
		{
			m_Particle = Instantiate(original) as GameObject;
			BiUtil.LayerChange(m_Particle.transform, "UI");
			m_Particle.transform.parent = transform;
			m_Particle.transform.localPosition = Vector3.zero;
			m_Particle.transform.localScale = Vector3.one;
			m_Particle.transform.localRotation = Quaternion.identity;
		}
		Go();
	}

	void Go()
	{
		m_bReady = false;
		Vector3 worldMultiply = ParticleScaler.GetWorldScale(transform.parent);
		// Offsets are scaled by the parent's world scale so the spread keeps to the UI's size:
		// roughly ±70 in x and -20 to -50 in y.
		EndPos = Target.transform.position + new Vector3(UnityEngine.Random.Range(-70, 70) * worldMultiply.x, UnityEngine.Random.Range(-20, -50) * worldMultiply.y, 0);
	}

	void Update()
	{
		if(m_bReady == true)
			return;

		fTime += Time.deltaTime;

		// After one second the travel particle is removed, the hit effect is placed at EndPos
		// under the current UI, and the object hides; the next enable starts again from BasePos.
		if(fTime > 1.0f)
		{
			if(m_Particle != null)
			{
				Destroy(m_Particle);
				m_Particle = null;
			}

			GameObject original = Resources.Load("HitEffects/RaidHit0" + particleIndex.ToString()) as GameObject;

			if ( original != null )
			{
				GameObject particle = Instantiate( original ) as GameObject;
				BiUtil.LayerChange(particle.transform, "UI");
				particle.transform.parent = BiSingleton<UIMgr>.Instance.currentUI.transform;
				particle.transform.position = this.EndPos;
				particle.transform.localScale = Vector3.one;
				particle.transform.localRotation = Quaternion.identity;
			}

			this.gameObject.SetActive(false);
		}

		// Time is clamped to 0–1 so the last frame lands on EndPos; the three marker objects are
		// the middle control points.
		transform.position = CalculateBezierPoint(Mathf.Clamp01(fTime) / 1.0f, m_BezierCurvePos[0].transform.position, m_BezierCurvePos[1].transform.position, m_BezierCurvePos[2].transform.position, EndPos);
	}

	Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		// Cubic Bernstein weights: at t = 0.5 they are 0.125, 0.375, 0.375 and 0.125, so the
		// middle points pull three times as hard as the ends.
		float u = 1 - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;

		Vector3 p = uuu * p0;     //	u3P0
		p += 3 * uu * t * p1;     //	3u2tP1
		p += 3 * u * tt * p2;     //	3utt2P2
		p += ttt * p3;            // ttt * p3

		return p;
	}
}
