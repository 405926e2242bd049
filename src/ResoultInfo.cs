/// <summary>
/// Static holder for one experience value that Init resets to zero.
/// </summary>
public class ResoultInfo
{
	public static int m_Exp;

	public static void Init()
	{
		m_Exp = 0;
	}

}
