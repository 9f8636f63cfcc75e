// A plain stand-in for Unity's network layer, not Unity itself: peers talk over TCP on the loopback
// address only, RPCs carry int and byte[] arguments, and Network.Instantiate and Network.Destroy
// act here only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public enum RPCMode { Server, Others, All }

	public enum NetworkConnectionError { NoError, CreateSocketOrThreadFailure, ConnectionFailed }

	public struct NetworkPlayer
	{
		public string ipAddress;
	}

	public static class Network
	{
		class Peer
		{
			public TcpClient client;
			public BinaryWriter writer;
		}

		static TcpListener listener;
		static readonly List<Peer> peers = new List<Peer>();
		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		/// <summary>This machine's address: the loopback address, the only one the stand-in uses.</summary>
		public static NetworkPlayer player => new NetworkPlayer { ipAddress = IPAddress.Loopback.ToString() };

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			try
			{
				listener = new TcpListener(IPAddress.Loopback, listenPort);
				listener.Start(connections);
			}
			catch (SocketException e)
			{
				Debug.Log("InitializeServer failed: " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			isServer = true;
			Task.Run(() => Accept(listener));
			return NetworkConnectionError.NoError;
		}

		static async Task Accept(TcpListener from)
		{
			try
			{
				while (true)
				{
					Peer peer = Open(await from.AcceptTcpClientAsync());
					inbox.Enqueue(() =>
					{
						peers.Add(peer);
						Engine.SendToAll("OnPlayerConnected", new NetworkPlayer { ipAddress = IPAddress.Loopback.ToString() });
					});
				}
			}
			catch (Exception) { }
		}

		/// <summary>Connects in the background; the frame loop then sends OnConnectedToServer or
		/// OnFailedToConnect. Only loopback addresses are reached.</summary>
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			Task.Run(async () =>
			{
				try
				{
					IPAddress address = IP == "localhost" ? IPAddress.Loopback : IPAddress.Parse(IP);
					if (!IPAddress.IsLoopback(address))
						throw new IOException("the stand-in reaches loopback addresses only");
					TcpClient client = new TcpClient();
					await client.ConnectAsync(address, remotePort);
					Peer peer = Open(client);
					inbox.Enqueue(() =>
					{
						peers.Add(peer);
						isClient = true;
						Engine.SendToAll("OnConnectedToServer", null);
					});
				}
				catch (Exception e)
				{
					inbox.Enqueue(() =>
					{
						Debug.Log("Connect to " + IP + " failed: " + e.Message);
						Engine.SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
					});
				}
			});
			return NetworkConnectionError.NoError;
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) =>
			Object.Instantiate(prefab, position, rotation);

		public static void Destroy(GameObject gameObject) => Object.Destroy(gameObject);

		static Peer Open(TcpClient client)
		{
			Peer peer = new Peer { client = client, writer = new BinaryWriter(client.GetStream()) };
			Task.Run(() => Read(peer));
			return peer;
		}

		// One message: view id, method, mode, argument count, then each argument as a tag
		// (0 int, 1 byte[]) and its value.
		static void Read(Peer peer)
		{
			try
			{
				BinaryReader reader = new BinaryReader(peer.client.GetStream());
				while (true)
				{
					int view = reader.ReadInt32();
					string name = reader.ReadString();
					RPCMode mode = (RPCMode)reader.ReadByte();
					object[] args = new object[reader.ReadInt32()];
					for (int i = 0; i < args.Length; i++)
						args[i] = reader.ReadByte() == 0 ? reader.ReadInt32() : reader.ReadBytes(reader.ReadInt32());
					inbox.Enqueue(() => Receive(peer, view, name, mode, args));
				}
			}
			catch (Exception)
			{
				inbox.Enqueue(() => peers.Remove(peer));
			}
		}

		static void Write(Peer peer, int view, string name, RPCMode mode, object[] args)
		{
			BinaryWriter w = peer.writer;
			w.Write(view);
			w.Write(name);
			w.Write((byte)mode);
			w.Write(args.Length);
			foreach (object a in args)
			{
				if (a is byte[] bytes)
				{
					w.Write((byte)1);
					w.Write(bytes.Length);
					w.Write(bytes);
				}
				else
				{
					w.Write((byte)0);
					w.Write(Convert.ToInt32(a));
				}
			}
			w.Flush();
		}

		// On the server a client's call runs here and, for Others and All, goes on to the other
		// clients; on a client every call from the server runs here.
		static void Receive(Peer from, int view, string name, RPCMode mode, object[] args)
		{
			if (isServer && mode != RPCMode.Server)
				foreach (Peer p in peers.Where(p => p != from))
					Write(p, view, name, mode, args);
			NetworkView target = Engine.Live<NetworkView>().FirstOrDefault(v => v.viewID == view);
			if (target == null)
				Debug.Log("RPC " + name + ": no NetworkView " + view);
			else
				Engine.CallRPC(target.gameObject, name, args);
		}

		internal static void Send(NetworkView view, string name, RPCMode mode, object[] args)
		{
			if (mode == RPCMode.All || (mode == RPCMode.Server && isServer))
				Engine.CallRPC(view.gameObject, name, args);
			if (view.viewID == 0 || (mode == RPCMode.Server && isServer))
				return;
			foreach (Peer p in peers.ToList())
				Write(p, view.viewID, name, mode, args);
		}

		internal static void Poll()
		{
			while (inbox.TryDequeue(out Action a))
				a();
		}

		internal static void Shutdown()
		{
			listener?.Stop();
			listener = null;
			peers.ForEach(p => p.client.Close());
			peers.Clear();
			inbox.Clear();
			isServer = isClient = false;
		}
	}

	/// <summary>viewID is the scene view id that matches views across peers; 0 is local only.</summary>
	public class NetworkView : Behaviour
	{
		public int viewID;
		public void RPC(string name, RPCMode mode, params object[] args) => Network.Send(this, name, mode, args);
	}
}
