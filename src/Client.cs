/*
 * Frames messages over a TCP connection and passes them between the network and the game. Each
 * frame is a 4-byte length followed by an 8-byte ID, a 4-byte type and an optional body, and the
 * length counts everything after itself. SendMessage appends frames to an outgoing stream, which
 * Update sends through Flush. The receive callback appends raw bytes to an incoming stream, which
 * Update cuts into Msg objects for the callback. Update, the receive callback and Disconnect lock
 * on the Client instance to share that state.
 */
using System;
using System.Net.Sockets;
using System.Net;
using UnityEngine;

public class Msg
{
	public long ID;
	public int Type;
	public byte[] Body;

	/// <summary>
	/// Decodes Body using the compression setting as it stands now, so it must match the setting
	/// BodyPraseFrom used to encode the bytes.
	/// </summary>
	public T BodyToObject<T>()
	{
		if (DataSet.world.compress_network_data)
		{
			return fastJSON.JSON.ToObject<T>(Util.Decompress(Body));
		}
		else
		{
			return fastJSON.JSON.ToObject<T>(Util.bytesToString(Body));
		}
	}
	
	public void BodyPraseFrom<T>(T o)
	{
		if (DataSet.world.compress_network_data)
		{
			Body = Util.Compress(fastJSON.JSON.ToJSON(o));
		}
		else
		{
			Body = Util.stringToBytes(fastJSON.JSON.ToJSON(o));
		}
	}
};

public class Client
{
	private const int MAX_NET_BUFFER_SIZE = 2048;
	public static Client Instance;
	private TcpClient client;
	private byte[] recvBuffer = new byte[MAX_NET_BUFFER_SIZE];

	private BinaryStream mStreamToNet;
	private BinaryStream mStreamToGame;

	public IClientCallback callback;
	
	public Client()
	{
		mStreamToNet = new BinaryStream();
		mStreamToGame = new BinaryStream();
		Instance = this;
	}

	public void Update()
	{
		lock (this)
		{
			if (client == null || !client.Connected)
				return;

			// Each pass consumes one whole frame. For example, a 5-byte body gives a len of 17, so
			// 21 bytes are taken in total.
			while (mStreamToGame.Length >= 4)
			{
				int len = mStreamToGame.ReadInt32();
				// Fewer than 12 bytes cannot hold ID and Type, so the connection is dropped.
				if (len < 12)
				{
					Disconnect();
					break;
				}
				if (len > mStreamToGame.Length)
				{ // 读取的长度不足一条完整消息
					// Steps back over the length prefix so the next Update rereads it once more
					// bytes arrive.
					mStreamToGame.AddReadPos(-4);
					break;
				}
				Msg m = new Msg();
				m.ID = mStreamToGame.ReadInt64();
				m.Type = mStreamToGame.ReadInt32();
				int bodylen = len - 12;
				// A zero-length body leaves Body null.
				if (bodylen > 0)
				{
					byte[] body = new byte[bodylen];
					mStreamToGame.Read(body, 0, bodylen);
					m.Body = body;
				}
				callback.ProcessNetMessage(m);
			}
			mStreamToGame.Shrink();

			// Queued outgoing frames are sent from Update, inside the lock.
			Flush();
		}
	}

	public void Flush()
	{
		if (mStreamToNet.Length > 0)
		{
			int length = mStreamToNet.Length;
			byte[] buffer = new byte[length];
			mStreamToNet.Read(buffer, 0, length);
			// The bytes are copied into a fresh buffer because the write completes asynchronously
			// after this method returns.
			client.GetStream().BeginWrite(buffer, 0, length, SendThread, this);
			mStreamToNet.Shrink();
		}
	}

	private void SendOk(int size)
	{
	}

	private void RecvOk(int size)
	{
		// This copy must happen before the next BeginRead, which reuses recvBuffer.
		mStreamToGame.Write(recvBuffer, 0, size);
	}

	private static void ConnectionThread(IAsyncResult ar)
	{
		Client that = (Client)ar.AsyncState;
		
		try 
		{
			that.client.EndConnect(ar);
			that.client.GetStream().BeginRead(that.recvBuffer, 0, MAX_NET_BUFFER_SIZE, RecvThread, that);
			Engine.Instance.NotifyConnectionResult(true, string.Empty);
		}
		catch (Exception e)
		{
			Engine.Instance.NotifyConnectionResult(false, e.Message);
		}
	}

	private static void SendThread(IAsyncResult ar)
	{
		Client that = (Client)ar.AsyncState;
		TcpClient c = that.client;
		// Disconnect may have closed the client, or dropped it, while the write was pending.
		try
		{
			if (c != null)
				c.GetStream().EndWrite(ar);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	private static void RecvThread(IAsyncResult ar)
	{
		Client that = (Client)ar.AsyncState;
		lock (that)
		{
			TcpClient c = that.client;
			// Disconnect may have closed the client, or dropped it, while the read was pending.
			if (c == null)
				return;
			try
			{
				int size = c.GetStream().EndRead(ar);
				if (size > 0)
				{
					that.RecvOk(size);
					// The read is started again only after the copy. A size of 0 means the peer
					// closed, and then no further read is started.
					c.GetStream().BeginRead(that.recvBuffer, 0, MAX_NET_BUFFER_SIZE, RecvThread, that);
				}
				else
				{
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.Message);
			}
		}
	}

	/// <summary>
	/// 同步连接，当ip不合法进一步用url去得到ip，如果失败则返回false
	/// </summary>
	public bool Connect(string ip, int port)
	{
		IPAddress addr = null;
		try
		{
			addr = IPAddress.Parse(ip);
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			try
			{
				// If the text is not an IP literal, it is resolved as a host name and its first
				// address is used. If both steps fail, the method returns false.
				addr = Dns.GetHostAddresses(ip)[0];
			}
			catch (Exception e2)
			{
				Debug.Log(e2.Message);
				return false;
			}
		}
		return Connect (addr, port);
	}

	public bool Connect(byte[] ip, int port)
	{
		IPAddress addr = new IPAddress (ip);
		return Connect (addr, port);
	}

	private bool Connect(IPAddress addr, int port)
	{

		IPAddress newAddr = addr;
		IPEndPoint ipe = new IPEndPoint(newAddr, port);
		try
		{
			// This call blocks until connected, and on success the read loop starts below.
			client = new TcpClient(ipe.Address.ToString(), port);
			Debug.Log("Client connected."+ipe.Address.ToString());
		}
		catch (Exception e)
		{
			Debug.Log (e.Message);
			return false;
		}
		
		client.GetStream().BeginRead(recvBuffer, 0, MAX_NET_BUFFER_SIZE, RecvThread, this);
		return true;
	}

	/// <summary>
	/// 调用Connected回调叫做异步连接
	/// </summary>
	public void BeginConnect(string ip, int port)
	{
		// Drops any earlier connection and its buffered data before the asynchronous attempt.
		// ConnectionThread reports the outcome to Engine.
		Disconnect();
		client = new TcpClient();
		client.BeginConnect (ip, port, ConnectionThread, this);
	}

	public void Disconnect()
	{
		lock (this)
		{
			if (client == null)
				return;

			client.Close();
			client = null;
			// Fresh streams ensure that bytes from the old connection are never parsed or sent
			// after reconnecting.
			mStreamToGame = new BinaryStream();
			mStreamToNet = new BinaryStream();
		}
	}

	public void SendMessage(Msg msg)
	{
		BinaryStream bs = new BinaryStream();
		bs.Write(msg.ID);
		bs.Write(msg.Type);

		if (msg.Body != null)
		{
			bs.Write(msg.Body, 0 , msg.Body.Length);
		}

		// The prefix is 12 plus the body length.
		mStreamToNet.Write(bs.Length);
		mStreamToNet.Write(bs , bs.Length);
	}

	public void SendMessage(long id ,int type, object body)
	{
		Msg msg = new Msg();
		msg.ID = id;
		msg.Type = type;

		if (body != null)
		{
			msg.BodyPraseFrom(body);
		}

		SendMessage(msg);
	}
}
