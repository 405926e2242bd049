/*
 * Runs battle code through the engine's frame loop. Each test builds objects, sets
 * Engine.FrameTime, runs Engine.Step for a number of frames, then checks positions, counters and
 * which objects are gone. Tests that need the game manager call EnsureGameManager first, and those
 * that set gamemanager.Instance.localplayer clear it again so later tests start with no local
 * hero. The Engine collection stops xUnit from running these tests in parallel with each other,
 * because they share singletons and static totals such as DungeonPlayInfo.m_TotalGainGold.
 */
using Xunit;
using GameObject = UnityEngine.GameObject;
using Animation = UnityEngine.Animation;
using Vector3 = UnityEngine.Vector3;
using Screen = UnityEngine.Screen;
using Engine = UnityEngine.Player;

/// <summary>
/// The battle managers and parts: effects by name, the zone timer, the following camera and a
/// bullet's flight and life.
/// </summary>
[Collection("Engine")]
public class BattleManagerTests
{
	/// <summary>
	/// Makes a game manager only when none exists, so tests in this collection share one instead of
	/// stacking duplicates.
	/// </summary>
	static void EnsureGameManager()
	{
		if (gamemanager.Instance == null)
			new GameObject("gamemanager").AddComponent<gamemanager>();
	}

	[Fact]
	public void EffectByNameIsLoadedOnceAndCopiedForUse()
	{
		EffectMgr mgr = BiSingleton<EffectMgr>.Instance;

		// Asking twice with false must give the very same object, so the prefab is loaded once and
		// then kept.
		GameObject prefab = mgr.GetEffect("Test_NoSuchEffect", false);
		Assert.NotNull(prefab);
		Assert.Same(prefab, mgr.GetEffect("Test_NoSuchEffect", false));

		// The placed overload must hand out a new copy with the prefab's name and the given
		// position, and without RemoveEffect.
		GameObject placed = mgr.GetEffect("Test_NoSuchEffect", new Vector3(1f, 2f, 3f), UnityEngine.Quaternion.identity);
		Assert.NotSame(prefab, placed);
		Assert.Equal("Test_NoSuchEffect", placed.name);
		Assert.Equal(new Vector3(1f, 2f, 3f), placed.transform.position);
		Assert.Null(placed.GetComponent<RemoveEffect>());

		// With true, the copy carries RemoveEffect set to EffectMgr.AUTO_DESTROY_TIME.
		GameObject once = mgr.GetEffect("Test_NoSuchEffect", true);
		Assert.NotNull(once.GetComponent<RemoveEffect>());
		Assert.Equal(EffectMgr.AUTO_DESTROY_TIME, once.GetComponent<RemoveEffect>().removetime);
	}

	[Fact]
	public void CommonEffectsFillTheFightPrefabsOfGameManager()
	{
		EnsureGameManager();
		BiSingleton<EffectMgr>.Instance.LoadCommonEffect();

		gamemanager gm = gamemanager.Instance;
		Assert.NotNull(gm.putnumobj);
		Assert.NotNull(gm.putnumobj.GetComponentInChildren<putnum>());
		Assert.NotNull(gm.itemRes[0].GetComponent<FieldItem>());
		Assert.NotNull(gm.itemRes[1].GetComponent<FieldItem>());
		Assert.Equal(5, gm.HitEffects.Length);
		Assert.Equal(7, gm.SkillTypeHitEffects.Length);
		Assert.NotNull(gm.EffStunRes.particleSystem);
		Assert.NotNull(gm.m_TeamCircle[1]);

		// A hit effect placed by Actor plays once and goes; its prefab stays for the next hit.
		GameObject hit = (GameObject)UnityEngine.Object.Instantiate(gm.HitEffects[(int)Actor.DameageEffectType.Critical]);
		hit.GetComponent<HitEffect>().enabled = true;
		// Four frames of 0.5 s give the effect two seconds to play out.
		Engine.FrameTime = 0.5f;
		Engine.Step(4);
		// Unity's overloaded == reports a destroyed object as null, which is what this checks; the
		// prefab copied from must still be alive.
		Assert.True(hit == null);
		Assert.False(gm.HitEffects[(int)Actor.DameageEffectType.Critical] == null);
	}

	[Fact]
	public void ZoneTimerCountsDownToEnd()
	{
		ZoneTimernew timer = new ZoneTimernew();
		Assert.Equal(ETIMERSTATE.Redy, timer.GetState());

		// Two time units make the timer count down from 2.
		timer.SetCurTime(2);
		Assert.Equal(ETIMERSTATE.Ing, timer.GetState());

		Engine.FrameTime = 0.25f;
		Engine.Step(1);
		// Five updates at 0.25 s cover 1.25 s, one whole unit, so the count is 1.
		for (int i = 0; i < 5; i++)
			timer.Update();
		Assert.Equal(1, timer.m_CurTime);
		Assert.Equal(ETIMERSTATE.Ing, timer.GetState());

		// Nine updates in all cover 2.25 s, past the 2 set above, so the count reaches 0 and the
		// state is End.
		for (int i = 0; i < 4; i++)
			timer.Update();
		Assert.Equal(0, timer.m_CurTime);
		Assert.Equal(ETIMERSTATE.End, timer.GetState());
	}

	[Fact]
	public void CameraFollowsTheLocalHero()
	{
		EnsureGameManager();
		GameObject go = new GameObject("camera hero");
		go.AddComponent<Animation>();
		Player hero = go.AddComponent<Player>();
		gamemanager.Instance.localplayer = hero;

		CameraMgr cam = BiSingleton<CameraMgr>.Instance;
		cam.GameStart();
		Assert.Same(hero.transform, cam.target);

		hero.transform.position = new Vector3(20f, 0f, 5f);
		Engine.FrameTime = 0.1f;
		// Sixty frames of 0.1 s give the camera six seconds to catch up with the hero's new
		// position.
		Engine.Step(60);

		// The hero's head sits in the middle of the screen, seen from above and behind.
		Vector3 screen = cam.WorldToScreenPoint(hero.transform.position + new Vector3(0f, cam.m_LookHeight, 0f));
		// The look point must project to within 2 pixels of the screen centre.
		Assert.InRange(screen.x, Screen.width * 0.5f - 2f, Screen.width * 0.5f + 2f);
		Assert.InRange(screen.y, Screen.height * 0.5f - 2f, Screen.height * 0.5f + 2f);
		Vector3 camPos = cam.gameCamera.transform.position;
		Assert.True(camPos.y > hero.transform.position.y + 5f);
		Assert.True(camPos.z < hero.transform.position.z);

		// SetMode must drop the target.
		cam.SetMode();
		Assert.Null(cam.target);
		gamemanager.Instance.localplayer = null;
	}

	[Fact]
	public void DroppedGoldIsPickedUpWhenTheHeroComesNear()
	{
		EnsureGameManager();
		GameObject go = new GameObject("gold hero");
		go.AddComponent<Animation>();
		Player hero = go.AddComponent<Player>();
		hero.m_hp = 10f;
		// With no gold bonus the gain asserted below is exactly the 40 put on the near item.
		hero.m_GoldUp = 0f;
		gamemanager.Instance.localplayer = hero;
		BiSingleton<EffectMgr>.Instance.LoadCommonEffect();

		int before = DungeonPlayInfo.m_TotalGainGold;
		// The item 5 units away must stay and the one 0.5 units away must be picked up.
		GameObject far = (GameObject)UnityEngine.Object.Instantiate(gamemanager.Instance.itemRes[0], new Vector3(5f, 0f, 0f), UnityEngine.Quaternion.identity);
		GameObject near = (GameObject)UnityEngine.Object.Instantiate(gamemanager.Instance.itemRes[0], new Vector3(0.5f, 0f, 0f), UnityEngine.Quaternion.identity);
		far.GetComponent<FieldItem>().gold = 7;
		near.GetComponent<FieldItem>().gold = 40;

		Engine.FrameTime = 0.1f;
		Engine.Step(2);

		Assert.True(near == null);
		Assert.False(far == null);
		Assert.Equal(before + 40, DungeonPlayInfo.m_TotalGainGold);
		gamemanager.Instance.localplayer = null;
		UnityEngine.Object.Destroy(far);
	}

	[Fact]
	public void StraightBulletFliesAndGoesAtTheEndOfItsLife()
	{
		GameObject go = new GameObject("bullet");
		StraightBullet bullet = go.AddComponent<StraightBullet>();
		bullet.m_dir = new Vector3(1f, 0f, 0f);
		bullet.m_Speed = 6f;
		bullet.m_LifeTime = 1f;

		Engine.FrameTime = 0.1f;
		// At speed 6, five frames of 0.1 s take the bullet about 3 units along x; the range also
		// allows one frame fewer.
		Engine.Step(5);
		Assert.InRange(go.transform.position.x, 2.0f, 3.1f);
		Assert.Equal(0f, go.transform.position.z, 3);

		// Fifteen frames in all make 1.5 s, past the 1 s life, so the bullet must be gone.
		Engine.Step(10);
		Assert.True(go == null);
	}
}
