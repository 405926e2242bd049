/*
 * Cancels raid matching: it hides the given panel, asks the server to leave the raid boss, and
 * clears Raid_GameStart's waiting and start-request flags.
 */
using UnityEngine;

public class RaidBossCancelButton : MonoBehaviour
{
    public GameObject panel;

    void OnClick()
    {
        panel.SetActive(false);
        Net.PacketRaidBossExitReq _packet = new Net.PacketRaidBossExitReq();
        Networker.Instance.mIOCPClient.send(_packet, false);

        Raid_GameStart.m_bIngWaitMatch = false;
        Raid_GameStart.questStartRequst = false;
    }
}
