/// <summary>
/// Receives each whole message that Client.Update reads off the connection.
/// </summary>
public interface IClientCallback
{
	void ProcessNetMessage(Msg msg);
}
