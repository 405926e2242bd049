/// <summary>
/// One line of the event script list (gamemanager.eventlist, by quest id): the quest that follows
/// the event and the event's script file.
/// </summary>
public class eventscriptlisttoken
{
	public int nextquestid;
	public string filename;

	public eventscriptlisttoken(int nextquestid, string filename)
	{
		this.nextquestid = nextquestid;
		this.filename = filename;
	}
}
