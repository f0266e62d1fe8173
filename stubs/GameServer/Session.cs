// One client connection of the game server stand-in: reads the frames of src/Client.cs
// (int32 length | int64 object ID | int32 type | body), hands each to the handler of the object
// it is sent to and writes the replies in the same framing.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class Session
	{
		static int lastNo;

		public readonly int No;
		public readonly World World;
		public Account Account;
		readonly TcpClient tcp;
		readonly NetworkStream stream;

		public Player Player
		{
			get { return Account != null ? Account.Player : null; }
		}

		public Session(TcpClient tcp, World world)
		{
			No = Interlocked.Increment(ref lastNo);
			this.tcp = tcp;
			stream = tcp.GetStream();
			World = world;
		}

		public async Task Run()
		{
			Console.WriteLine("[{0}] connected {1}", No, tcp.Client.RemoteEndPoint);
			byte[] head = new byte[4];
			try
			{
				while (await ReadFull(head))
				{
					int len = BinaryPrimitives.ReadInt32LittleEndian(head);
					if (len < 12)
						break;
					byte[] frame = new byte[len];
					if (!await ReadFull(frame))
						break;
					Msg msg = new Msg();
					msg.ID = BinaryPrimitives.ReadInt64LittleEndian(frame);
					msg.Type = BinaryPrimitives.ReadInt32LittleEndian(frame.AsSpan(8));
					if (len > 12)
						msg.Body = frame.AsSpan(12).ToArray();
					lock (World)
						Dispatch(msg);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (World)
			{
				RealTimeArena.Disconnected(this);
				if (Account != null && Account.Online == this)
					Account.Online = null;
			}
			tcp.Close();
			Console.WriteLine("[{0}] closed", No);
		}

		async Task<bool> ReadFull(byte[] buf)
		{
			int got = 0;
			while (got < buf.Length)
			{
				int n = await stream.ReadAsync(buf, got, buf.Length - got);
				if (n <= 0)
					return false;
				got += n;
			}
			return true;
		}

		void Dispatch(Msg msg)
		{
			Console.WriteLine("[{0}] recv {1}", No, Describe(msg.ID, msg.Type));
			bool handled = false;
			Player p = Player;
			try
			{
				if (msg.ID == World.WORLD_ID)
					handled = WorldHandler.Handle(this, msg) || UnionHandler.HandleWorld(this, msg) || LevelHandler.HandleWorld(this, msg);
				else if (p != null && msg.ID == p.Id)
					handled = PlayerHandler.Handle(this, p, msg) || LevelHandler.Handle(this, p, msg);
				else if (p != null && msg.ID == p.FriendMgrId)
					handled = FriendHandler.Handle(this, p, msg);
				else if (p != null && msg.ID == p.AntiAddictionId)
					handled = AntiAddictionHandler.Handle(this, p, msg);
				else if (p != null && p.Union != null && msg.ID == p.Union.Id)
					handled = UnionHandler.Handle(this, p, msg);
				else if (p != null && msg.ID == p.MailBoxId)
					handled = MailHandler.Handle(this, p, msg);
				else if (ShopHandler.Find(p, msg.ID) != null)
					handled = ShopHandler.Handle(this, p, ShopHandler.Find(p, msg.ID), msg);
				else if (p != null && msg.ID == p.ArenaMemberId)
					handled = Arena.HandleMember(this, p, msg);
				else if (p != null && RealTimeArena.IsBattle(this, msg.ID))
					handled = RealTimeArena.HandleMap(this, msg);
				else if (ModeState.Object(this, p, msg))
					handled = true;
				else if (p != null)
					handled = CardHandler.HandleObject(this, p, msg);
			}
			catch (Exception e)
			{
				Console.WriteLine("[{0}] {1} failed: {2}", No, Describe(msg.ID, msg.Type), e);
				return;
			}
			if (!handled)
				Console.WriteLine("[{0}] no handler for {1}", No, Describe(msg.ID, msg.Type));
		}

		/// <summary>
		/// Sends a message to the client's object id; the body is written as Msg.BodyToObject reads it.
		/// </summary>
		public void Send(long id, int type, object body)
		{
			Msg msg = new Msg();
			msg.ID = id;
			msg.Type = type;
			if (body != null)
				msg.BodyPraseFrom(body);
			int bodyLen = msg.Body != null ? msg.Body.Length : 0;
			byte[] frame = new byte[16 + bodyLen];
			BinaryPrimitives.WriteInt32LittleEndian(frame, 12 + bodyLen);
			BinaryPrimitives.WriteInt64LittleEndian(frame.AsSpan(4), id);
			BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(12), type);
			if (bodyLen > 0)
				msg.Body.CopyTo(frame, 16);
			try
			{
				lock (stream)
					stream.Write(frame, 0, frame.Length);
				Console.WriteLine("[{0}] send {1}", No, Describe(id, type));
			}
			catch (Exception e)
			{
				Console.WriteLine("[{0}] send {1} failed: {2}", No, Describe(id, type), e.Message);
			}
		}

		public void Close()
		{
			tcp.Close();
		}

		string Describe(long id, int type)
		{
			Player p = Player;
			string name;
			if (id == World.WORLD_ID)
				name = "W " + (GameWorld.MsgType)type;
			else if (p != null && id == p.Id)
				name = "P " + (GamePlayer.MsgType)type;
			else if (p != null && id == p.FriendMgrId)
				name = "GameFriendMgr " + (GameFriendMgr.MsgType)type;
			else if (p != null && id == p.AntiAddictionId)
				name = "GameAntiAddiction";
			else if (p != null && p.Union != null && id == p.Union.Id)
				name = "GameUnion " + (GameUnion.MsgType)type;
			else if (p != null && id == p.MailBoxId)
				name = "GameMailBox " + (GameMailBox.MsgType)type;
			else if (p != null && id == p.ArenaMemberId)
				name = "GameArenaMember " + (GameArenaMember.MsgType)type;
			else
				name = "object";
			return string.Format("{0}({1}) to {2}", name, type, id);
		}
	}
}
