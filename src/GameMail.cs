/*
 * One mail held in a GameMailBox: sender, title, text, date, read state, currency attachments and
 * a list of item attachments. OnSerialize writes the scalars and the box link as named keys and
 * writes the items as child nodes, each with an id and a count.
 */
using System.Collections.Generic;

/// <summary>
/// 邮件，一封邮件中带有物品
/// </summary>
public class GameMail : NetObject
{
    public string from;                     // 发送者名字,在不同的信息中无法供自动查询,需要储存.
    public string title;                    // 标题.
    public string text;                     // 内容.
    public string date;                     // 日期.
    public long keepTime;

    /// <summary>
    /// The values match the state field below: 1 unread, 2 read.
    /// </summary>
    public enum SMailState { HaveNotRead = 1, HaveRead = 2 }
    /// <summary>
    /// 1:unread,2:read
    /// </summary>
	public int state;
    public int gold;                        // 金币附件
    public int diamond;                     // 钻石附件
    public int arena_money;					//竞技场货币
    public int union_money;					//联盟币
    public GameMailBox Box;

    public static int MAX_ITEM = 4;

	public class MailItem
	{
		public int id;							//装备道具ID  “0”代表无附件
		public int count;						//道具数量
	}

	public List<MailItem> items;            // 附件里面的物品.

    public GameMail()
        : base()
    {
		items = new List<MailItem> ();
    }

    public override int GetClassType()
    {
        return (int)GameObjectType.eGame_GameMail;
    }

    public override void OnSerialize(bool load, Serialize s, Document.SNode node)
    {
		if (load) {
			Box =	(GameMailBox) s.ResolveLinkID ( node.get ( "box", 0L ) );
			from =	node.get ( "from", from );
			title =	node.get ( "title", title );
			text =	node.get ( "text", text );
			date =	node.get ( "date", date );
			// The key name differs from the field name, so both branches must keep using
			// deleteTime for keepTime.
			keepTime = node.get("deleteTime", keepTime);
			state =	node.get ( "state", state );
			gold =	node.get ( "gold", gold );
			diamond =node.get ( "diamond", diamond );
			arena_money = node.get ( "arena_money", arena_money );
			union_money = node.get ( "union_money", union_money );

			//附件道具部分
			Document.SNode[] ls = node.getChildren ( "items" );
			// Items are rebuilt from scratch on each load; a child node without id or count gets
			// 0.
			items.Clear ();
			for ( int i = 0; i < ls.Length; i++ )
			{
				MailItem mi = new MailItem ();
				mi.id =	ls[i].get ( "id", 0 );
				mi.count = ls[i].get ( "count", 0 );
				items.Add ( mi );
			}
		} else {
			node.put ( "box", 	s.SaveLinkID ( Box ) );
			node.put ( "from",		from );
			node.put ( "title",		title );
			node.put ( "text",		text );
			node.put ( "date",		date );
			node.put ( "deleteTime",	keepTime );
			node.put ( "state",		state );
			node.put ( "gold",		gold );
			node.put ( "diamond",	diamond );
			node.put ( "arena_money", arena_money );
			node.put ( "union_money", union_money );

			//附件道具部分
			Document.SNode[] ls = node.putChildren ( "items", items.Count );
			for ( int i = 0; i < ls.Length; i++ )
			{
				MailItem item = items[i];
				ls[i].put ( "id", item.id );
				ls[i].put ( "count", item.count );
			}
		}
    }
}
