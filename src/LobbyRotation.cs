/*
 * Places four lobby characters on four fixed pivots, turns them when the player drags sideways,
 * and keeps the selected one highlighted and animated. Update waits for gamemanager to raise
 * bLobbyInit, then snaps the local player's character to the front pivot. DragCharacter picks the
 * neighbouring index, sends the new selection to the server and calls MoveCharacter, which tweens
 * each character to its pivot; MoveDone then recolours the characters and restarts their
 * animations. m_bMoving blocks further drags until a tween's completion callback clears it.
 */
using UnityEngine;
using System.Collections;

class LobbyRotation : MonoBehaviour
{
    /// <summary>
    /// Awake fills the pivots in a fixed order; pivot 0 is where the selected character ends up.
    /// </summary>
    Transform[] m_pivot = new Transform[4];
    int m_curIndex = 0;
    bool m_bMoving = false;
    float m_time = 0f;
    float m_timeLimit = 0f;

    GameObject godray;

    void Awake()
    {
        m_pivot[0] = transform.FindChild("Guardian_battle");
        m_pivot[1] = transform.FindChild("Mage_battle");
        m_pivot[2] = transform.FindChild("Berserker_battle");
        m_pivot[3] = transform.FindChild("Hunter_battle");

        godray = GameObject.Find("BG_selectScene_godray_ready_02");

        // Cleared here so that the setup in Update runs only after gamemanager sets it again.
        gamemanager.Instance.bLobbyInit = false;
 
    }
    void Update()
    {
        if (gamemanager.Instance.localplayer == null)
        {
            return;
        }
        if (gamemanager.Instance.bLobbyInit)
        {
            gamemanager.Instance.bLobbyInit = false;

            // Player enum values sit one above the pivot index, e.g. a player value of 1 selects
            // index 0.
            m_curIndex = (int)gamemanager.Instance.localplayer.player - 1;
            MoveCharacter(m_curIndex, false);

            for (int i = 0; i < m_pivot.Length; ++i)
            {
                Player tempPlayer = gamemanager.Instance.lobbyGameObject[i].GetComponent<Player>();
                // Removing the handler before adding it keeps exactly one subscription per
                // character, even when setup runs again.
                tempPlayer.onLoadComplete -= LocalPlayerLoadComplete;
                tempPlayer.onLoadComplete += LocalPlayerLoadComplete;
            }
        }
    }

    /// <summary>
    /// 캐릭터 자연스럽게 멈추기
    /// </summary>
    private IEnumerator AnimationNextPlay(float aniTime)
    {
        // After aniTime it plays the wait loop and starts itself again with that clip's length, so
        // it repeats until StopAllCoroutines.
        yield return new WaitForSeconds (aniTime);

        Animation ani = gamemanager.Instance.lobbyGameObject[m_curIndex].animation;
        string aniWait = "Lobbyfreecycle01";
        string aniSelect = "Lobbyfree01";

        int type;

        if (ani.IsPlaying(aniWait))
        {
            type = Random.Range(0, 2) == 0 ? 0 : 1;
        }
        else
        {
            type = 0;
        }

        type = 0;

        m_time = 0f;

        if (type == 0)
        {
            ani.Play(aniWait);
            ani[aniWait].wrapMode = WrapMode.Loop;
            m_timeLimit = ani[aniWait].length;

            if(godray != null)
                godray.SetActive(true);
        }
        else
        {
            ani.Play(aniSelect);
            ani[aniSelect].wrapMode = WrapMode.Once;
            m_timeLimit = ani[aniSelect].length;

            if (godray != null)
                godray.SetActive(false);
        }

        StartCoroutine(AnimationNextPlay(m_timeLimit));
    }

    public void DragCharacter(Vector2 delta)
    {
        int tempindex = m_curIndex;

        // A drag of 10 or less either way keeps the index; beyond that the index wraps, e.g. index
        // 3 with delta.x 15 becomes 0, and index 0 with -15 becomes 3.
        if (delta.x > 10)
        {
            ++tempindex;
            if (tempindex >= m_pivot.Length)
            {
                tempindex = 0;
            }
        }
        else if (delta.x < -10)
        {
            --tempindex;
            if (tempindex < 0)
            {
                tempindex = m_pivot.Length - 1;
            }
        }
        // Does nothing while a rotation is running or when the index did not change.
        if (!m_bMoving && m_curIndex != tempindex)
        {
            m_curIndex = tempindex;
            gamemanager.Instance.bLobbyChange = true;

            NetDataManager.Instance.InfoClear();

            // characterList is indexed by the same position as the pivots and the lobby
            // characters.
            NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[m_curIndex];
		    Net.PacketCharacterSelectReq Packet = new Net.PacketCharacterSelectReq();
		    Packet.CharacterIDX =NetDataManager.Instance.playCharacter.CharacterIDX;
		    Networker.Instance.mIOCPClient.send(Packet, false);



            gamemanager.Instance.ChangeCharacter(m_curIndex, true);


            MoveCharacter(m_curIndex);           
        }
    }

 
    public void MoveCharacter(int index , bool bMove = true)
    {
        int tempIndex;
        {
            int length = m_pivot.Length;

            for (int i = 0; i < length; ++i)
            {
                // Pivot i gets character (index + i) mod 4, so the chosen character lands on pivot
                // 0; e.g. index 2 puts characters 2, 3, 0 and 1 on pivots 0 to 3.
                tempIndex = index + i;
                if (tempIndex >= length)
                {
                    tempIndex -= length;
                }

                if (bMove)
                {
                    m_bMoving = true;

                    Hashtable Param = new Hashtable();
                    Param.Add("position", m_pivot[i].position);
                    Param.Add("time", 1f);
                    Param.Add("easetype", iTween.EaseType.easeOutExpo);
                    Param.Add("islocal", true);
                    if (i == 0)
                    {
                        // Invoke runs on scaled time while the tween ignores it, so multiplying by
                        // timeScale keeps MoveDone at about 0.7 real seconds; at timeScale 2 the
                        // delay is 1.4 scaled seconds.
                        Invoke("MoveDone", 0.7f * Time.timeScale);
                    }

                    // Every tween calls AnimationEnd when it completes, which clears m_bMoving and
                    // bLobbyChange.
                    Param.Add("oncomplete", "AnimationEnd");
                    Param.Add("oncompletetarget", gameObject);
                    Param.Add("ignoretimescale", true);

                    iTween.MoveTo(gamemanager.Instance.lobbyplayer[tempIndex].transform.gameObject, Param);
                }
                else
                {
                    gamemanager.Instance.lobbyplayer[tempIndex].transform.position = m_pivot[i].position;

                    // Without a tween the move is instant, and MoveDone runs on each of the four
                    // passes.
                    MoveDone();
                }
            }
        }
    }

    private void AnimationEnd()
    {
        m_bMoving = false;
        gamemanager.Instance.bLobbyChange = false;
    }

    private void MoveDone()
    {
        ChangeCharacterColor();
        AniPlayCharacter();
    }

    private void ChangeCharacterColor()
    {
        for (int i = 0; i < m_pivot.Length; ++i)
        {
            // Indexed by character, not by pivot: the selected character gets its original shader
            // and the others the gray one at 0.1.
            if (i == m_curIndex)
                gamemanager.Instance.lobbyplayer[i].ChangeOrgShader();
            else
                gamemanager.Instance.lobbyplayer[i].ChangeGrayShader(0.1f);
        }
    }

    private void AniPlayCharacter()
    {
        // Stops any earlier AnimationPlay run, so only one coroutine drives the selected
        // character.
        StopAllCoroutines();

        for (int i = 0; i < gamemanager.Instance.lobbyGameObject.Length; ++i)
        {
			AnimationControler animCtrl = gamemanager.Instance.lobbyGameObject[i].GetComponent<AnimationControler>();

			if (animCtrl == null)
				continue;

            animCtrl.SetInfo("Lobbyfree01", WrapMode.Once);
            animCtrl.SetInfo("Lobbyfreecycle01", WrapMode.Loop);
			
            if (i == m_curIndex)
			{
                // The selected character plays Lobbyfree01 once and then the wait clip; the others
                // go straight to the wait clip, which is registered with WrapMode.Loop.
                StartCoroutine(AnimationPlay(animCtrl, true));
			}
            else
			{
                animCtrl.Play("Lobbyfreecycle01");
			}

            if (godray != null)
                godray.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the selection clip and waits its length, then plays the wait clip, waits once more and
    /// ends; with isSelected false, only the wait clip plays.
    /// </summary>
    private IEnumerator AnimationPlay(AnimationControler animCtrl ,bool isSelected)
    {
        string waitAni = "Lobbyfreecycle01";
        string selectAni = "Lobbyfree01";
      
        while (true)
        {
            string aniName = string.Empty;

            if (isSelected)
            {
                aniName = selectAni;
            }
            else
            {
                aniName = waitAni;
            }

            animCtrl.Play(aniName);
            yield return new WaitForSeconds(animCtrl.GetAnimationLength(aniName));

            if (!isSelected)
                break;

            isSelected = false;
        }

    }

    /// <summary>
    /// Runs through each lobby Player's onLoadComplete, so a character that finishes loading gets
    /// the current shading.
    /// </summary>
    private void LocalPlayerLoadComplete()
    {
        ChangeCharacterColor();
    }
}
