/*
 * Client-side anti-addiction object that only sends: NotifyAntiAddiction wraps the flag in a
 * message addressed to this object's ID.
 */
using UnityEngine;

public class GameAntiAddiction : NetObject
{
	public override int GetClassType()
	{
		return (int)GameClass.GC_ANTIADDICTION;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public class MSg_c2s_NotifyAntiAddiction
	{
		public bool noadult;
	}
	private enum MsgType
	{
		eMT_c2s_NotifyAntiAddiction,
	}

	public void NotifyAntiAddiction(bool noadult)
	{
		MSg_c2s_NotifyAntiAddiction msg = new GameAntiAddiction.MSg_c2s_NotifyAntiAddiction ();
		msg.noadult = noadult;
		// The receiver sees the enum's first member, value 0, as the message type.
		Client.Instance.SendMessage(GetID (), (int)MsgType.eMT_c2s_NotifyAntiAddiction, msg);
	}

	public GamePlayer Owner;
}
