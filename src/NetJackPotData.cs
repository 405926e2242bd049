/// <summary>
/// One gold charge of the day (ExChangeUI): the jackpot multiplier (1, 2 or 3) and the gold before
/// it, as OnProtocol fills it from PacketChargeStaminaAns (JackPotGetGold / JackPotMul).
/// </summary>
public class NetJackPotData
{
	public int m_JackPotMul;
	public int m_JackPotGetGold;
}
