using UnityEngine;

/// <summary>
/// The system notice UIMgr.OnSystemMessage shows: the same banner as an achievement notice
/// (Open, SetMsg, closing itself after 5 seconds), from the "SystemMsg" view.
/// </summary>
public class SystemMsg : AchivementMsg
{
}
