/*
 * Drives an enemy health bar: Init binds the enemy, its HUD child and the slider, then Update sets
 * the fill to hp over full hp and repositions the bar.
 */
using UnityEngine;

public class EnemyHP : MonoBehaviour
{
	private Actor mEnemy;

	private Transform mHUD;

	private UISlider mSlider;

	public void Init(Actor enemy)
	{
		mEnemy = enemy;
		mHUD = enemy.transform.FindChild("HUD");
		mSlider = GetComponent<UISlider>();
	}

	public void SetPos()
	{
		float uiScale = 720f / Screen.height;
		Vector3 position = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(mHUD.position);
		// Centers screen coordinates and scales them to a 720-high UI; on 1920x1080, a point at
		// (1440,540) becomes (320,0).
		position = new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, 0f) * uiScale;
		base.transform.localPosition = position;
	}

	private void Update()
	{
		if (!(mEnemy == null) && !(mHUD == null) && mHUD != null)
		{
			mSlider.value = mEnemy.m_hp / mEnemy.m_fullhp;
			SetPos();
		}
	}
}
