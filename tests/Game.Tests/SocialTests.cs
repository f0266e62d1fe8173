/*
 * Social, settings and account tests drive the game client through the Play helpers. They check
 * the server's records under a lock on GameServer.Program.World, the same object the server state
 * is read through. Where a second player is needed, Peer opens its own TCP connection, logs in and
 * creates a role, then sends and awaits framed messages directly. A background reader thread fills
 * a locked list of received messages. Peer.Wait takes matches from that list while stepping the
 * engine a frame at a time, so every request is paired with the reply it waits for.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using GameServer;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SocialTests
{
	/// <summary>
	/// Maps the client's local player to its server record by name; the lock is taken again by
	/// callers that already hold it, which C#'s monitor lock allows.
	/// </summary>
	static Player ServerPlayer()
	{
		lock (GameServer.Program.World)
			return GameServer.Program.World.Players.Find(p => p.Name == GamePlayer.LocalPlayer.name);
	}

	[Fact]
	public void GmMailWithAnAttachmentIsMarkedReadAndTaken()
	{
		// Only the first mail is read below (mails[0], Mails[0]), so the mail sent here is
		// expected to be the only one this role has.
		Play.ToMainMenu("mailer1");
		// Baseline for the final check: the asserts below expect the attachment to add exactly
		// five diamonds.
		int diamonds = GamePlayer.LocalPlayer.diamond;
		Play.Do("click MainTable/com/switchbtn");
		Play.Do("type MainTable/com/bigcommunity/input GMTool");
		Play.Do("click MainTable/com/bigcommunity/deliver");
		Play.UntilShown("UIPanelGM/labelName = mailer1");
		Play.Do("click UIPanelGM/btnSendMail");
		Play.Do("click UIPanelGM/gbSendMail/receiver");
		Play.Do("type UIPanelGM/gbSendMail/inputReceiverName mailer1");
		Play.Do("type UIPanelGM/gbSendMail/inputTitle Gift");
		Play.Do("type UIPanelGM/gbSendMail/inputContent Hello pilot");
		Play.Do("type UIPanelGM/gbSendMail/inputItems 2*5");
		Play.Do("type UIPanelGM/gbSendMail/inputKeepTime 7");
		Play.Do("click UIPanelGM/gbSendMail/btnSend");
		// The GM panel reports how many mails it added for the receiver; one is expected here.
		Play.UntilShown("UIPanelGM/labelMsg = \\n/AddMail mailer1: 1");
		Play.Do("click UIPanelGM/btnClose");
		Play.UntilShown("MainTable/btns/mailBtn/emailmark = new mail");
		Play.Do("click MainTable/btns/mailBtn");
		Play.UntilShown("UIPanelMailBox/list/mail/unread = unread");
		Play.Do("click UIPanelMailBox/list/mail");
		Play.UntilShown("UIPanelMail/content = Hello pilot");
		// Round-trips the received mail through FileSerialize's JSON form to prove keepTime
		// survives saving and loading as the 7 typed above.
		FileSerialize save = new FileSerialize();
		save.AddObject(GamePlayer.LocalPlayer.MailBox.mails[0]);
		FileSerialize load = new FileSerialize();
		load.fromJSONString(save.toJSONString());
		Assert.Equal(7, ((GameMail)load.Objects[0]).keepTime);
		Play.Do("click UIPanelMail/btnClose");
		// Reading the mail flips its row from unread to read once the mail window closes.
		Play.UntilShown("UIPanelMailBox/list/mail/read = read");
		Play.Do("click UIPanelMailBox/btnClose");
		// With no unread mail left, the new-mail mark must be gone from the whole screen.
		Assert.DoesNotContain("emailmark", Play.Screen());
		Assert.Equal(diamonds + 5, GamePlayer.LocalPlayer.diamond);
		lock (GameServer.Program.World)
		{
			// On the server the mail is marked read and its diamond attachment zeroed, because it
			// was taken into the player's items.
			Mail m = ServerPlayer().Mails[0];
			Assert.Equal((int)GameMail.SMailState.HaveRead, m.State);
			Assert.Equal(0, m.Diamond);
			Assert.Equal(diamonds + 5, ServerPlayer().Item(GamePlayer.ITEM_DIAMOND_ID));
		}
	}

	[Fact]
	public void FriendRequestIsAcceptedByTheOtherPlayerAndBlessed()
	{
		Play.ToMainMenu("friend1");
		Peer buddy = new Peer("buddy1");
		Play.Do("click MainTable/friendsbtn");
		// A fresh role shows no friends out of a limit of 30.
		Play.UntilShown("UIFriendsPanel/state1/myfriendsnum = 0/30");
		Play.Do("click UIFriendsPanel/tabs/newfriendsbtn");
		Play.Do("type UIFriendsPanel/state2/input buddy1");
		Play.Do("click UIFriendsPanel/state2/searchbtn");
		Play.UntilShown("UIFriendsPanel/list/player/name = buddy1");
		Play.Do("click UIFriendsPanel/list/player/addbtn");
		// The add button must reach the other player as a pushed ask on its friend manager before
		// the acceptance is sent.
		buddy.Wait(buddy.Player.FriendMgrId, (int)GameFriendMgr.MsgType.eMT_s2c_AddAsk);
		GameFriendMgr.Msg_c2s_AcceptPlayer accept = new GameFriendMgr.Msg_c2s_AcceptPlayer();
		// The acceptance names the asking player by its server id, which the peer has no other way
		// to learn.
		accept.player_id = ServerPlayer().Id;
		accept.accept = true;
		buddy.Send(buddy.Player.FriendMgrId, (int)GameFriendMgr.MsgType.eMT_c2s_Accept, accept);
		// The acceptance is pushed to the client's friend list without any further click.
		Play.Until(() => GamePlayer.LocalPlayer.Friend.myfriends.Count == 1, "the friend pushed");
		Play.Do("click UIFriendsPanel/tabs/myfriendsbtn");
		Play.UntilShown("UIFriendsPanel/list/friend/name = buddy1");
		Play.Do("click UIFriendsPanel/list/friend/blessbtn");
		Play.UntilShown("UIFriendsPanel/list/friend/blessbtn/Label = Blessed");
		lock (GameServer.Program.World)
		{
			// Both the friendship and the blessing are checked on the server, not only on the
			// client's labels.
			Assert.Contains(buddy.Player, ServerPlayer().Friends);
			Assert.Contains(buddy.Player.Id, ServerPlayer().Blessed);
		}
		buddy.Close();
	}

	[Fact]
	public void ChatLinesReachTheOtherPlayer()
	{
		Play.ToMainMenu("talker1");
		Peer buddy = new Peer("buddy2");
		Play.Do("click MainTable/com/switchbtn");
		Play.Do("type MainTable/com/bigcommunity/input hello all");
		Play.Do("click MainTable/com/bigcommunity/deliver");
		// The world chat line must reach the other connection as a chat ack carrying the same
		// text.
		Assert.Equal("hello all", buddy.Wait(World.WORLD_ID, (int)GameWorld.MsgType.eMT_s2c_ChatAck).BodyToObject<GameWorld.Msg_s2c_Chat>().content);
		// Sending one world line uses up one free line.
		Play.Until(() => GamePlayer.LocalPlayer.free_worldtalk_count == 1, "one free line used");
		GameWorld.Msg_c2s_Chat chat = new GameWorld.Msg_c2s_Chat();
		chat.channel = (int)GameWorld.ChannelType.Private;
		// The private line's text begins with this player's name and a colon, and the personal tab
		// must show it unchanged.
		chat.content = "talker1:hi back";
		buddy.Send(World.WORLD_ID, (int)GameWorld.MsgType.eMT_c2s_Chat, chat);
		Play.Do("click MainTable/com/bigcommunity/personal");
		Play.UntilShown("MainTable/com/bigcommunity/lines/line/content1 = talker1:hi back");
		Play.Do("click MainTable/com/bigcommunity/lines/line/name");
		// Clicking the line's sender opens the name popup for the peer.
		Play.UntilShown("PopNameClickBtns/playername = Player: buddy2");
		buddy.Close();
	}

	[Fact]
	public void TaskRewardAndDailySignInAreTaken()
	{
		Play.ToMainMenu("tasker1");
		int gold = GamePlayer.LocalPlayer.gold;
		// At level 20 the task's exp stays below the next level's.
		lock (GameServer.Program.World) { ServerPlayer().Exp = GamePlayer.LocalPlayer.exp = 0; ServerPlayer().Level = GamePlayer.LocalPlayer.level = 20; }
		Play.Do("click MainTable/btns/taskBtn");
		// Each of the five task-list replies rebuilds the rows, whose click is wired on their next
		// frame: wait for all five lists and that frame before clicking.
		Play.Until(() => TaskPanel.Instance != null && TaskPanel.Instance.tasklist.All(l => l != null) && !TaskPanel.Instance.regettask, "all task lists in");
		Play.UntilShown("TaskPanel/list/task/GetAwardBtn/Label = Claim");
		Play.Do("click TaskPanel/list/task/GetAwardBtn");
		// The claim is awaited on the server, because the client's reply comes later than the
		// server's record.
		Play.Until(() => { lock (GameServer.Program.World) return ServerPlayer().TasksDone.Contains(1); }, "task reward taken");
		lock (GameServer.Program.World)
			Assert.Equal(DataSet.GetTask(1).exp, ServerPlayer().Exp);
		Play.Until(() => GamePlayer.LocalPlayer.exp == DataSet.GetTask(1).exp, "task exp shown");
		Play.Do("click TaskPanel/backbtn");
		Play.Do("click MainTable/signupbtn");
		Play.UntilShown("UIDaySignPanel/days/day/canmark = today");
		// Signed in elsewhere today: the server refuses the claim, and the wait ends all the same.
		lock (GameServer.Program.World) ServerPlayer().LastSign = DateTime.Now;
		Play.Do("click UIDaySignPanel/days/day");
		// This only proves that the waiting overlay closes on a refusal; no reward is checked
		// here.
		Play.Until(() => !UIWaiting.Instance.gameObject.activeSelf, "the refused claim's wait ended");
		// Clearing the last sign-in lets the second click be accepted.
		lock (GameServer.Program.World) ServerPlayer().LastSign = default(DateTime);
		Play.Do("click UIDaySignPanel/days/day");
		Play.UntilShown("UIDaySignPanel/days/day/signedmark = signed");
		// The sign-in reward is task 101's num1 in gold.
		Assert.Equal(gold + DataSet.GetTask(101).num1, GamePlayer.LocalPlayer.gold);
		lock (GameServer.Program.World)
			Assert.Equal(new[] { 1, 101 }, ServerPlayer().TasksDone.OrderBy(x => x));
	}

	[Fact]
	public void GuideStepsThroughItsScreensAndEnds()
	{
		Play.NewAccount("guided1");
		Play.Do("type UICreatRolePanel/rolename guided1");
		Play.Do("click UICreatRolePanel/btnconfirm");
		// Creating the role starts the tutorial battle, which gets a longer 20000 timeout.
		Play.Until(() => Play.Screen().Contains("UIPanelBattleSuccess/gold = "), "tutorial level won", 20000);
		// The return button is clicked again until the main menu appears, since a click can land
		// before the button accepts it.
		Play.Until(() => { Click("UIPanelBattleSuccess/btnReturn"); return Play.Screen().Contains("MainTable/playername"); }, "back to the menu");
		Play.UntilShown("UIGuide/dialog/text = " + DataSet.text("guide_2_1"));
		Play.Do("click UIGuide/mask");
		Play.UntilShown("UIGuide/dialog/text = " + DataSet.text("guide_2_2"));
		Play.Do("click UIGuide/mask");
		// The client must record the guide's end before the mask stops answering.
		Play.Until(() => GamePlayer.LocalPlayer.guides[1], "guide end acknowledged");
		// Click returns false once the mask can no longer be clicked, which is how the guide's
		// closing is detected.
		Play.Until(() => !Click("UIGuide/mask"), "guide closed");
		lock (GameServer.Program.World)
			Assert.True(ServerPlayer().Guides[1]);
	}

	[Fact]
	public void NameAndIconChangeForDiamondsAndTheGiftCodeAreaIsHidden()
	{
		Play.ToMainMenu("settler1");
		// Items is indexed by item id minus one; server and client are both set to 100 diamonds so
		// the costs can be counted from there.
		lock (GameServer.Program.World) { ServerPlayer().Items[GamePlayer.ITEM_DIAMOND_ID - 1] = 100; }
		GamePlayer.LocalPlayer.diamond = 100;
		Play.Do("click MainTable/set");
		Play.Do("type SystemSetPanel/stui/playername Settled");
		Play.Do("click SystemSetPanel/stui/changenamebtn");
		// Each paid change asks for confirmation in a dialog before it is sent.
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.Until(() => GamePlayer.LocalPlayer.name == "Settled", "renamed");
		Play.Do("click SystemSetPanel/stui/changeimagebtn");
		Play.Do("click SystemSetPanel/popchangimagepanel/icons/icon");
		Play.Do("click SystemSetPanel/popchangimagepanel/confirmbtn");
		Play.Do("click Dialog/btnRoot/btnGreen");
		Play.Until(() => GamePlayer.LocalPlayer.icon == DataSet.world.client_player_default_icons[0], "new icon");
		// The gift-code area's "exchange" controls must not appear anywhere on the screen.
		Assert.DoesNotContain("exchange", Play.Screen());
		lock (GameServer.Program.World)
		{
			Player p = GameServer.Program.World.FindPlayerByName("Settled");
			Assert.Equal(DataSet.world.client_player_default_icons[0], p.Icon);
			// Both paid changes come out of the same 100 diamonds: 100 minus the rename cost minus
			// the icon cost.
			Assert.Equal(100 - DataSet.world.player_change_name_cost - DataSet.world.player_change_icon_cost, p.Item(GamePlayer.ITEM_DIAMOND_ID));
		}
	}

	/// <summary>
	/// A code of the server's gift-code table gives its items once; the second time it is refused.
	/// </summary>
	[Fact]
	public void AValidGiftCodeGivesItsRewardOnce()
	{
		Play.ToMainMenu("gifted1");
		int gold = GamePlayer.LocalPlayer.gold;
		Play.Do("click MainTable/set");
		// The settings hide the code's input (SystemSet.cs: go_exchangecode_root): its handler is called as its button would.
		Play.Until(() => SystemSetPanel.Instance != null, "settings");
		// The input is set and the handler called with null, just as the hidden button's click
		// would do.
		SystemSetPanel.Instance.exchangecode.value = "WELCOME";
		SystemSetPanel.Instance.OnExchange(null);
		// The WELCOME code is expected to give 1000 gold and leave the role with 50 diamonds.
		Play.Until(() => GamePlayer.LocalPlayer.gold == gold + 1000 && GamePlayer.LocalPlayer.diamond == 50, "reward given");
		SystemSetPanel.Instance.OnExchange(null);
		// The same code a second time is refused with the error_code_used text.
		Play.UntilShown("Dialog/labelText = " + DataSet.text("error_code_used"));
		lock (GameServer.Program.World)
		{
			Assert.Equal(gold + 1000, ServerPlayer().Item(GamePlayer.ITEM_GOLD_ID));
			Assert.Equal(50, ServerPlayer().Item(GamePlayer.ITEM_DIAMOND_ID));
		}
	}

	/// <summary>
	/// The language popup changes the texts and the server's record; switching the sound off is kept.
	/// </summary>
	[Fact]
	public void LanguageAndSoundOffAreKeptFromTheSettings()
	{
		Play.ToMainMenu("setter2");
		Play.Do("click MainTable/set");
		Play.Do("click SystemSetPanel/syssetbtn");
		// Clicking closeeffect switches sound off; it is checked after the panel is reopened.
		Play.Do("click SystemSetPanel/sysset/closeeffect");
		Play.Do("click SystemSetPanel/sysset/langulage");
		Play.Do("click SystemSetPanel/backbtn");
		// After the language switch, the arena button's label appears in simplified Chinese.
		Play.UntilShown("MainTable/btns/jjcBtn/Label = 竞技场");
		Play.Until(() => ServerPlayer().Language == (int)UserSetting.Langulage.simplified_chinese, "language kept");
		Play.Do("click MainTable/set");
		Play.Do("click SystemSetPanel/syssetbtn");
		// Reopening the panel shows the sound-off box ticked and the sound-on box clear, read from
		// the kept setting.
		Play.UntilShown("SystemSetPanel/sysset/closeeffect = [x]");
		Assert.Contains("SystemSetPanel/sysset/openeffect = [ ]", Play.Screen());
		Assert.False(Engine.Setting.sound);
	}

	[Fact]
	public void PasswordChangesWithTheBoundQuestion()
	{
		Play.ToMainMenu("binder1");
		Play.Do("click MainTable/set");
		Play.Do("click SystemSetPanel/stui/btnBindAccount");
		Play.Do("type UIBindAccount/inputQuestion Pet?");
		Play.Do("type UIBindAccount/inputAnswer Rex");
		Play.Do("click UIBindAccount/btnOK");
		Play.UntilShown("Dialog/labelText = " + DataSet.text("ui_bound_success"));
		// Play.Start restarts the client at language selection, so the password is changed from
		// the login flow and not from a running session.
		Play.Start();
		Play.UntilShown("SelectLanguage/Content/English");
		Play.Do("click English");
		Play.Do("click ConfirmBtn");
		Play.UntilShown("Login/loginBtn = [button]");
		Play.Do("click Login/loginBtn");
		Play.UntilShown("UIPanelCreateAccount/btnOK");
		Play.Do("type UIPanelCreateAccount/account binder1");
		Play.Do("click UIPanelCreateAccount/goForgetPassword");
		// The forgot-password screen fetches the question bound to the typed account.
		Play.UntilShown("UIPanelChangePassword/labelQuestion = Pet?");
		Play.Do("type UIPanelChangePassword/inputAnswer Rex");
		Play.Do("type UIPanelChangePassword/inputNewpassword newpass1");
		Play.Do("click UIPanelChangePassword/btnOK");
		Play.UntilShown("Dialog/labelText = " + DataSet.text("ui_change_success"));
		lock (GameServer.Program.World)
			Assert.Equal("newpass1", GameServer.Program.World.FindAccount("binder1", false).Password);
	}

	[Fact]
	public void AntiAddictionAnswerReachesTheServerAtTheNextLogin()
	{
		Play.ToMainMenu("minor1");
		Play.Start();
		Play.UntilShown("SelectLanguage/Content/English");
		Play.Do("click English");
		Play.Do("click ConfirmBtn");
		Play.UntilShown("Login/loginBtn = [button]");
		Play.Do("click Login/loginBtn");
		Play.UntilShown("UIPanelCreateAccount/btnOK");
		Play.Do("type UIPanelCreateAccount/account minor1");
		Play.Do("type UIPanelCreateAccount/password secret1");
		Play.Do("click UIPanelCreateAccount/btnOK");
		// The server's NoAdult flag for the role is polled until the login has set it.
		Play.Until(() => { lock (GameServer.Program.World) return GameServer.Program.World.FindPlayerByName("minor1").NoAdult; }, "anti-addiction flag");
	}

	/// <summary>
	/// The refusals the friend and task rules rest on, asked by two plain connections.
	/// </summary>
	[Fact]
	public void RepeatedFriendAsksBlessingsAndRewardsAreRefused()
	{
		// Only a started client is needed here, because both players are Peer connections.
		Play.Start();
		Peer a = new Peer("rulesa"), b = new Peer("rulesb");
		GameFriendMgr.Msg_c2s_Request toB = new GameFriendMgr.Msg_c2s_Request();
		toB.player_id = b.Player.Id;
		int ask = (int)GameFriendMgr.MsgType.eMT_c2s_Ask, bless = (int)GameFriendMgr.MsgType.eMT_c2s_Bless;
		// Ack returns the server's error key, where an empty string means accepted; blessing
		// someone who is not yet a friend is refused.
		Assert.Equal("error_friend_not_friend", Ack(a, a.Player.FriendMgrId, bless, toB));
		Assert.Equal("", Ack(a, a.Player.FriendMgrId, ask, toB));
		Assert.Equal("error_friend_asked", Ack(a, a.Player.FriendMgrId, ask, toB));
		GameFriendMgr.Msg_c2s_Request toA = new GameFriendMgr.Msg_c2s_Request();
		toA.player_id = a.Player.Id;
		// b asks a back; a's blessing, refused at the start, is now accepted.
		Assert.Equal("", Ack(b, b.Player.FriendMgrId, ask, toA));
		Assert.Equal("", Ack(a, a.Player.FriendMgrId, bless, toB));
		// A second blessing of the same friend is refused.
		Assert.Equal("error_friend_blessed", Ack(a, a.Player.FriendMgrId, bless, toB));

		GamePlayer.Msg_c2s_GetTaskReward sign = new GamePlayer.Msg_c2s_GetTaskReward();
		sign.taskId = 101;
		// Reward 101, the sign-in reward above, is given (result 1), while 102 is refused (result
		// 0).
		Assert.Equal(1, Reward(a, sign));
		sign.taskId = 102;
		Assert.Equal(0, Reward(a, sign));
		a.Close();
		b.Close();
	}

	/// <summary>
	/// Runs a click command on the engine and treats empty output as success, so it can be retried
	/// inside Until.
	/// </summary>
	static bool Click(string path)
	{
		StringWriter w = new StringWriter();
		UnityEngine.Internal.Player.Command("click " + path, w);
		return w.ToString().Length == 0;
	}

	/// <summary>
	/// Sends a friend request and reads the reply whose type is the request's type plus one,
	/// returning its error key.
	/// </summary>
	static string Ack(Peer p, long id, int type, object body)
	{
		p.Send(id, type, body);
		return p.Wait(id, type + 1).BodyToObject<GameFriendMgr.Msg_s2c_Ack>().error;
	}

	/// <summary>
	/// Task rewards are sent to and answered from the player's own object id.
	/// </summary>
	static int Reward(Peer p, GamePlayer.Msg_c2s_GetTaskReward req)
	{
		p.Send(p.Player.Id, (int)GamePlayer.MsgType.eMT_c2s_GetTaskReward, req);
		return p.Wait(p.Player.Id, (int)GamePlayer.MsgType.eMT_s2c_GetTaskRewardAck).BodyToObject<GamePlayer.Msg_s2c_GetTaskRewardAck>().result;
	}
}

/// <summary>
/// A second player for the social tests: a plain connection speaking the game's framing
/// (int32 length, int64 object id, int32 type, body) that logs in and creates a role.
/// </summary>
class Peer
{
	/// <summary>
	/// The connection is opened as soon as the Peer is constructed, before the reader thread
	/// starts.
	/// </summary>
	readonly TcpClient tcp = new TcpClient("127.0.0.1", 9000);
	/// <summary>
	/// Shared by the reader thread and Wait; every access takes a lock on the list itself.
	/// </summary>
	readonly List<Msg> received = new List<Msg>();
	public Player Player;

	public Peer(string name)
	{
		// The reader starts before the first send, so every reply ends up in received for Wait to
		// find.
		new Thread(Read) { IsBackground = true }.Start();
		GameWorld.Msg_c2s_Login login = new GameWorld.Msg_c2s_Login();
		login.user = name;
		login.password = "secret1";
		Send(World.WORLD_ID, (int)GameWorld.MsgType.eMT_c2s_Login, login);
		// The login ack is awaited before the create request is sent, so the role is created on a
		// logged-in connection.
		Wait(World.WORLD_ID, (int)GameWorld.MsgType.eMT_s2c_LoginAck);
		GameWorld.Msg_c2s_CreatePlayer create = new GameWorld.Msg_c2s_CreatePlayer();
		create.name = name;
		Send(World.WORLD_ID, (int)GameWorld.MsgType.eMT_c2s_CreatePlayer, create);
		Wait(World.WORLD_ID, (int)GameWorld.MsgType.eMT_s2c_CreatePlayerAck);
		// The server's record is looked up by the name just created.
		lock (GameServer.Program.World)
			Player = GameServer.Program.World.FindPlayerByName(name);
	}

	public void Send(long id, int type, object body)
	{
		Msg m = new Msg();
		m.BodyPraseFrom(body);
		// Sixteen header bytes come before the body; the length field excludes its own four bytes,
		// so a 20-byte body gives a 36-byte frame with length 32.
		byte[] frame = new byte[16 + m.Body.Length];
		BinaryPrimitives.WriteInt32LittleEndian(frame, 12 + m.Body.Length);
		BinaryPrimitives.WriteInt64LittleEndian(frame.AsSpan(4), id);
		BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(12), type);
		m.Body.CopyTo(frame, 16);
		tcp.GetStream().Write(frame, 0, frame.Length);
	}

	/// <summary>
	/// The first message of that object and type received so far (taken from the list), waiting for it.
	/// </summary>
	public Msg Wait(long id, int type)
	{
		// Gives up after 2000 polls, each stepping one engine frame and sleeping 2 ms.
		for (int i = 0; i < 2000; i++)
		{
			lock (received)
			{
				Msg m = received.Find(x => x.ID == id && x.Type == type);
				if (m != null)
				{
					// Removing the match makes a later Wait of the same id and type get the next
					// message and not this one again.
					received.Remove(m);
					return m;
				}
			}
			UnityEngine.Internal.Player.Frame();
			Thread.Sleep(2);
		}
		throw new Exception("peer never got " + type + " for " + id);
	}

	void Read()
	{
		NetworkStream s = tcp.GetStream();
		byte[] head = new byte[4];
		try
		{
			while (true)
			{
				s.ReadExactly(head);
				// The length read here covers id, type and body, matching Send's 12 + body.
				byte[] frame = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
				s.ReadExactly(frame);
				Msg m = new Msg();
				m.ID = BinaryPrimitives.ReadInt64LittleEndian(frame);
				m.Type = BinaryPrimitives.ReadInt32LittleEndian(frame.AsSpan(8));
				// The body is copied from offset 12, after the 8-byte id and the 4-byte type.
				m.Body = frame.AsSpan(12).ToArray();
				lock (received)
					received.Add(m);
			}
		}
		catch (Exception)
		{
		}
	}

	public void Close()
	{
		// Closing the client makes the reader's blocking read throw, which ends its loop through
		// the empty catch.
		tcp.Close();
	}
}

