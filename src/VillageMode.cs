/*
 * Sets up the local player after a village or lobby scene loads. Awake collects the box colliders
 * under village_area. The Loading coroutine places the player at a spawn point or a saved start
 * and, in villages, sends the entry position to the server. It then starts sound, camera and lobby
 * rotation, opens the right UI a frame later, and finally destroys its own object, so it runs once
 * per load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class VillageMode : MonoBehaviour
{
	private List<BoxCollider> mVillageArea = new List<BoxCollider>();

	public VillageMode()
	{
	}

	private void Awake()
	{
		GameObject villageArea = GameObject.Find("village_area");
		if (villageArea != null)
		{
			for (int i = 0; i < villageArea.transform.childCount; ++i)
			{
				Transform child = villageArea.transform.GetChild(i);
				if(child == null)
				{
					continue;
				}

				// Each child's collider is cast to BoxCollider; these boxes later decide whether a
				// saved start position is still valid.
				mVillageArea.Add(child.collider as BoxCollider);
			}
		}

		StartCoroutine(Loading());
	}

	IEnumerator Loading()
	{
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		GameObject[] objs = GameObject.FindGameObjectsWithTag("SpawnPlayer");

		if (gamemanager.Instance.IsLobby() == true)
		{
			gamemanager.Instance.localplayer.enableControl(false);
			Networker.Instance.sendinitposition = true;
		}
		else
		{
			gamemanager.Instance.localplayer.enableControl(true);
		}

		gamemanager.Instance.localplayer.m_Level = NetDataManager.Instance.playCharacter.LV;

		if (objs.Length > 0)
		{
			// The x offset uses the integer Random.Range, which excludes its upper bound and so
			// gives -2, -1, 0 or 1. The z offset is a float between -2 and 2.
			pos = objs[0].transform.position + new Vector3(Random.Range(-2, 2), 0.0f, Random.Range(-2.0f, 2.0f));
			rot = objs[0].transform.rotation;
			Vector3 savePos = pos;

			if (gamemanager.Instance.IsVillage() == true)
			{
				// In villages, a start point set by gamemanager wins over the stored Start X/Y/Z
				// values. Stored rotation keys then override either rotation.
				if (gamemanager.Instance.isStartPoint == true)
				{
					savePos = gamemanager.Instance.StartPosition;
					rot = gamemanager.Instance.StartRotation;
				}
				else if (BiUtil.HasKey("Start X"))
				{
					savePos = new Vector3(
						BiUtil.GetFloat("Start X"),
						BiUtil.GetFloat("Start Y"),
						BiUtil.GetFloat("Start Z"));
				}

				if (BiUtil.HasKey("Start_Rot X"))
				{
					rot.x = BiUtil.GetFloat("Start_Rot X");
					rot.y = BiUtil.GetFloat("Start_Rot Y");
					rot.z = BiUtil.GetFloat("Start_Rot Z");
					rot.w = BiUtil.GetFloat("Start_Rot W");
				}
				

				// A start position outside every village area falls back to the spawn point but
				// keeps the chosen rotation. If no areas were found, the saved position is always
				// replaced.
				int collisionCount = 0;

				for (int i = 0; i < mVillageArea.Count; ++i)
				{
					Bounds area = mVillageArea[i].bounds;

					if (area.Contains(savePos) == false)
					{
						continue;
					}

					++collisionCount;
				}

				if (collisionCount == 0)
				{
					savePos = pos;
				}
			}

			gamemanager.Instance.localplayer.transform.position = savePos;
			gamemanager.Instance.localplayer.transform.rotation = rot;

			if (gamemanager.Instance.IsVillage() == true)
			{
				Net.PacketTownInitReq reqmsg = new Net.PacketTownInitReq();

				string town = gamemanager.Instance.currentscene;
				town = town.Replace("Village", string.Empty);
				// The zone id is the number left in the scene name after removing Village, plus
				// one: Village3 gives 4.
				reqmsg.TownZoneID = (byte)(int.Parse(town));

				reqmsg.TownZoneID++;
				// Positions are sent in hundredths as shorts, e.g. x 12.345 becomes 1234. Values
				// beyond about ±327.67 units do not fit in a short.
				reqmsg.x = (short)(gamemanager.Instance.localplayer.transform.position.x * 100);
				reqmsg.z = (short)(gamemanager.Instance.localplayer.transform.position.z * 100);
				reqmsg.angle = gamemanager.Instance.localplayer.transform.localRotation.eulerAngles.y;

				Networker.Instance.sendinitposition = true;
				Networker.Instance.mIOCPClient.send(reqmsg);
			}

			// The players collection is emptied only when a spawn point exists.
			Networker.Instance.players.Clear();
		}

		// Reactivates the local player's child named exactly Blob Light Projector.
		foreach (Transform child in gamemanager.Instance.localplayer.transform)
		{
			if (child.name == "Blob Light Projector")
			{
				child.gameObject.SetActive(true);
			}
		}

		gamemanager.Instance.PassiveSkillSet();
		gamemanager.Instance.padaxis = Vector2.zero;
		BiSingleton<SoundManager>.Instance.StopBG();
		BiSingleton<SoundManager>.Instance.PlayBG(1002, true);

		if (gamemanager.Instance.IsLobby() == true)
		{
			GameObject pivot = GameObject.Find("Rotation_Pivot");
			LobbyRotation lobbyRotation = pivot.AddComponent<LobbyRotation>();

			lobbyRotation.MoveCharacter(gamemanager.Instance.m_selectedcharacter - 1, false);
			gamemanager.Instance.bLobbyInit = true;
		}

		Networker.Instance.OpenErrPopup();
		BiSingleton<CameraMgr>.Instance.GameStart();

		yield return null;
		//Network UI 에서 Loading UI를 비활성 해주기 때문에 Loading UI를 비활성 한 이후에 우리가 원하는 UI를 띄워준다.
		if(gamemanager.Instance.IsLobby() == true)
		{
			BiSingleton<UIMgr>.Instance.Open("LobbyUI");
		}
		else
		{
			BiSingleton<UIMgr>.Instance.Open("GameUI");
			gamemanager.Instance.StartCoroutine("CreateOtherUser");
		}

		// Destroying this object ends the setup, so it does not run again in the same scene.
		Destroy(gameObject);
	}
}
