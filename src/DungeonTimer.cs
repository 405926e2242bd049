/// <summary>
/// Two empty subclasses that inherit ZoneTimer and ZoneTimernew behaviour unchanged.
/// </summary>
public class DungeonTimer : ZoneTimer
{
	public DungeonTimer()
	{

	}

}

public class DungeonTimerNew : ZoneTimernew
{
	public DungeonTimerNew()
	{

	}

}
