// Stands in for the game's server: `dotnet run --project stubs/GameServer -- PORT` answers the game's
// TCP messages on 127.0.0.1:PORT (default 9000) and its plain HTTP on PORT+1, from state kept in
// memory and the config tables in the Data folder beside the program.
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			TcpListener listener = Start(args.Length > 0 ? int.Parse(args[0]) : 9000);
			while (true)
				Accept(listener);
		}

		/// <summary>
		/// Loads the data and opens the HTTP and TCP ports; the caller accepts the connections.
		/// </summary>
		public static TcpListener Start(int port)
		{
			IEnumerator load = DataSet.LoadDataFromFile(null);
			while (load.MoveNext())
			{
			}
			Console.WriteLine("data: {0} levels, {1} cards in id_card_map, compress_network_data={2}",
				DataSet.level.Count, DataSet.world.id_card_map != null ? DataSet.world.id_card_map.Length : 0,
				DataSet.world.compress_network_data);

			World = new World();
			new HttpServer(World, port + 1).Start();
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("game server on 127.0.0.1:{0}, http on 127.0.0.1:{1}", port, port + 1);
			return listener;
		}

		public static World World;

		public static void Accept(TcpListener listener)
		{
			Session s = new Session(listener.AcceptTcpClient(), World);
			_ = s.Run();
		}
	}
}
