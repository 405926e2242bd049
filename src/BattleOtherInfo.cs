/// <summary>
/// gamemanager's record of the arena opponent (gamemanager.m_BattleOtherInfo); nothing reads a
/// member of it yet.
/// </summary>
public class BattleOtherInfo
{
}
