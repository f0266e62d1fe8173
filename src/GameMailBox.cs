/*
 * Player mailbox that keeps its GameMail objects newest first. The list is saved as link ids
 * together with the owner link. After loading, server add and remove messages update it, looking
 * mails up by object id. Each change and each read acknowledgement is reported through an optional
 * callback.
 */
using System.Collections.Generic;

/// <summary>
/// 邮箱
/// </summary>
public class GameMailBox : NetObject
{
    public GameMailBox.delegateMailInfo onAddMail;
    public GameMailBox.delegateMailInfo onRemoveMail;
    public GameMailBox.delegateMailInfo onReadMail;
    public GamePlayer Owner;
    /// <summary>
    /// Index 0 is the most recently received mail, and save and load preserve the list order.
    /// </summary>
    public List<GameMail> mails;

    public GameMailBox()
        : base()
    {
		mails = new List<GameMail> ();
    }

    public override int GetClassType()
    {
        return (int)GameObjectType.eGame_GameMailBox;
    }

	public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
		if (load) {
			Owner = (GamePlayer)s.ResolveLinkID ( node.get ( "owner", 0L ) );
			long[] ls = node.get("mails", new long[0] );
			mails.Clear();
			for (int i = 0; i < ls.Length; i++) {
				mails.Add( (GameMail)s.ResolveLinkID ( ls[i] ) );
			}
		} else {
			node.put ( "owner", s.SaveLinkID ( Owner ) );
			long[] ls = new long[mails.Count];
			int j = 0;
			// j serves as a running index because foreach provides none; ls has exactly one slot
			// per mail.
			foreach ( GameMail m in mails )
			{
				ls [j++] = s.SaveLinkID ( m );
			}
			node.put ( "mails", ls );
		}
    }

    public override void ProcessNetMessage(Msg msg)
    {
        switch ((MsgType)msg.Type)
        {
            case MsgType.eMT_s2c_AddMail:
                {
                    var body = msg.BodyToObject<Msg_s2c_AddMail>();
                    GameMail m = ObjectManager.Find<GameMail>(body.id);
                    // Inserted at the front so the newest mail comes first.
                    mails.Insert ( 0, m );
                    if (onAddMail != null)
                        onAddMail(m);
                }
                break;            	
            case MsgType.eMT_s2c_RemoveMail:
                {
                    var body = msg.BodyToObject<Msg_s2c_RemoveMail>();
                    GameMail m = ObjectManager.Find<GameMail>(body.id);
                    // Only the reference is removed; the mail object itself is not destroyed here.
                    mails.Remove(m);
                    if (onRemoveMail != null)
                        onRemoveMail(m);
                }
                break;            	
            case MsgType.eMT_s2c_ReadMailAck:
                {
                    var body = msg.BodyToObject<Msg_s2c_ReadMailAck>();
                    // The read acknowledgement does not change the mail's state; it only hands the
                    // found mail to onReadMail.
                    GameMail m = ObjectManager.Find<GameMail>(body.id);

                    if (onReadMail != null)
                        onReadMail(m);
                }
                break;
		default:
		// Unhandled types go to the base handler.
		base.ProcessNetMessage(msg);
		break;
        }
    }

    public class Msg_s2c_AddMail
    {
        public long id;     // 邮件编号
    }

    public class Msg_s2c_RemoveMail
    {
        public long id;     // 邮件编号
    }

    public class Msg_c2s_ReadMail
    {
        public long id;     // 邮件编号
    }

    public class Msg_s2c_ReadMailAck
    {
        public string error;
        public long id;     // 邮件编号
    }

    public enum MsgType
    {
        /// <summary>
        /// Implicit values 0 to 3 in declaration order.
        /// </summary>
        eMT_s2c_AddMail,
        eMT_s2c_RemoveMail,
        eMT_c2s_ReadMail,
        eMT_s2c_ReadMailAck,
    }

    public delegate void delegateMailInfo(GameMail mail);
}
