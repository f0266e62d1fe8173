/// <summary>
/// Holds a static InitMessage entry point whose body is empty.
/// </summary>
public class MessageMgr
{
	public static void InitMessage()
	{
		 
	}
}
