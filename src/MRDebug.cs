/// <summary>
/// Logging entry point whose Log accepts any object and does nothing.
/// </summary>
public class MRDebug
{
	public static void Log(object msg)
	{

	}
  
}
