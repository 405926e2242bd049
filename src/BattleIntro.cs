/*
 * Plays the arena intro camera sequence and labels the two sides with the local nickname and the
 * opponent's name. After a fixed wait it removes the camera rig, shows each player's first pets
 * and puts the dungeon into its Start state. Init must run before Open, because Open uses the
 * animator that Init looks up.
 */
using UnityEngine;
using System.Collections;

class BattleIntro : UIContainer 
{
	Animator _animator;

	UILabel _userNameUI;
	UILabel _battleUserNameUI;

    public override void Init()
    {
		GameObject camera = GameObject.Find("Arena_CameraSQ_001");
		_animator = camera.GetComponent<Animator>();

		_userNameUI = transform.FindChild("Blue/RedName").GetComponent<UILabel>();
		_battleUserNameUI = transform.FindChild("Red/RedName").GetComponent<UILabel>();

		_userNameUI.text = NetDataManager.Instance.NicName;
		_battleUserNameUI.text = NetDataManager.Instance.battleData.CName;

        base.Init();
    }
  
    public override void Loop()
    {
        base.Loop();
    }

	public override void Open()
	{
		_animator.Play("PlaySQ");

		AnimatorStateInfo state = _animator.GetCurrentAnimatorStateInfo(0);
		// The wait is a fixed 8 seconds; it does not depend on the length of the clip.
		StartCoroutine ( EndAnimation ( 8 ) );

		base.Open();
	}

	IEnumerator EndAnimation(float time)
	{
		yield return new WaitForSeconds(time);

        Transform camera = _animator.transform.FindChild("Camera_main");        
        // The pets are activated only after the intro camera object is destroyed.
        Destroy(_animator.gameObject);

        ActiveGamePlayer(gamemanager.Instance.localplayer);
		ActiveGamePlayer(gamemanager.Instance.battlePlayer);

		DungeonManager.startDelay = 1.0f;
		DungeonManager.SetGameState(E_GAME_STATE.Start);
	}

	/// <summary>
	/// A pet's list index decides whether it is shown, and null entries still use up an index. With
	/// six entries and slot 1 null, slots 0, 2 and 3 are shown and slots 4 and 5 are hidden.
	/// </summary>
	void ActiveGamePlayer(Player user)
	{
		for (int petCnt = 0; petCnt < user.m_lstPet.Count ; petCnt++ )
		{
			if (user.m_lstPet[petCnt] == null)
				continue;

			if (user.m_lstPet[petCnt].script == null)
				continue;

			if (petCnt < 4)
			{
				user.m_lstPet[petCnt].script.gameObject.SetActive (true);
			}
			else
			{
				user.m_lstPet[petCnt].script.gameObject.SetActive (false);
			}
		}		
	}
}
