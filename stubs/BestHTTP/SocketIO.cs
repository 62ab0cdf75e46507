// A small replacement of BestHTTP's socket.io part for running the scripts (not BestHTTP): the
// members the scripts call, over the SocketIOClient package (socket.io v4, EIO 4). The package is
// referenced with the alias SIO because src/ has a global class named SocketIOClient.
// Connecting starts in GetSocket; Emit calls made before the connection is up are queued and sent,
// in order, once it is. Handlers get their arguments as Dictionary<string,object>, List<object>,
// string, double, bool or null, and run on the engine stand-in's main thread, in its frames, as
// BestHTTP runs them in Unity's update.
extern alias SIO;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlatformSupport.Collections.ObjectModel
{
	/// <summary>A dictionary (BestHTTP's is observable; nothing here observes it).</summary>
	public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}

namespace BestHTTP.SocketIO.Events
{
	public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
	using PlatformSupport.Collections.ObjectModel;

	public enum SocketIOEventTypes
	{
		Error = 4,
	}

	public class SocketOptions
	{
		public ObservableDictionary<string, string> AdditionalQueryParams { get; set; }
	}

	/// <summary>One received event (or error).</summary>
	public class Packet
	{
		/// <summary>The payload JSON text: the event name followed by its arguments, as socket.io sends it.</summary>
		public string Payload { get; private set; }

		internal Packet(string payload)
		{
			Payload = payload;
		}

		public override string ToString() { return Payload; }
	}

	public class SocketManager
	{
		public Uri Uri { get; private set; }
		public SocketOptions Options { get; private set; }
		readonly Dictionary<string, Socket> sockets = new Dictionary<string, Socket>();
		// Set by Close: the disconnect finishes in the background, and events that still arrive are dropped.
		volatile bool closed;

		public SocketManager(Uri uri)
		{
			Uri = uri;
			Options = new SocketOptions();
		}

		/// <summary>The socket of a namespace ("/game"); the first call for a namespace starts connecting.</summary>
		public Socket GetSocket(string nsp = "/")
		{
			if (string.IsNullOrEmpty(nsp)) nsp = "/";
			if (!nsp.StartsWith("/")) nsp = "/" + nsp;
			lock (sockets)
			{
				Socket socket;
				if (!sockets.TryGetValue(nsp, out socket))
				{
					sockets[nsp] = socket = new Socket(this, nsp);
					socket.Open();
				}
				return socket;
			}
		}

		public void Close()
		{
			closed = true;
			lock (sockets)
			{
				foreach (var s in sockets.Values) s.Disconnect();
				sockets.Clear();
			}
		}

		/// <summary>Runs a handler call on the engine's main thread; none once closed.</summary>
		internal void Dispatch(Action action)
		{
			if (!closed) UnityEngine.Host.MainThread.Post(_ => { if (!closed) action(); }, null);
		}
	}

	public class Socket
	{
		public SocketManager Manager { get; private set; }

		readonly SIO::SocketIOClient.SocketIO client;
		readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();
		readonly object sendLock = new object();
		// Emits are chained after the connection, so early ones wait for it and all go out in order.
		readonly TaskCompletionSource<bool> connected = new TaskCompletionSource<bool>();
		Task sendChain;

		internal Socket(SocketManager manager, string nsp)
		{
			Manager = manager;
			sendChain = connected.Task;
			var uri = manager.Uri;
			var query = new NameValueCollection();
			if (manager.Options.AdditionalQueryParams != null)
				foreach (var kv in manager.Options.AdditionalQueryParams) query.Add(kv.Key, kv.Value);
			string path = uri.AbsolutePath.TrimEnd('/');
			client = new SIO::SocketIOClient.SocketIO(
				new Uri(uri.GetLeftPart(UriPartial.Authority) + (nsp == "/" ? "" : nsp)),
				new SIO::SocketIOClient.SocketIOOptions
				{
					Path = path.Length == 0 ? "/socket.io" : path,
					Query = query,
					Reconnection = true,
				});
			client.OnAny((name, ctx) =>
			{
				Receive(name, ctx.RawText);
				return Task.FromResult(0);
			});
			client.OnConnected += (s, e) =>
			{
				lock (sendLock) connected.TrySetResult(true);
			};
			client.OnError += (s, error) => FireError(error);
		}

		internal void Open()
		{
			Task.Run(async () =>
			{
				try { await client.ConnectAsync(); }
				catch (Exception e) { FireError(e.GetBaseException().Message); }
			});
		}

		public void Disconnect()
		{
			Task.Run(async () =>
			{
				try { await client.DisconnectAsync(); } catch (Exception) { }
			});
		}

		public Socket On(string eventName, SocketIOCallback callback)
		{
			lock (handlers)
			{
				List<SocketIOCallback> list;
				if (!handlers.TryGetValue(eventName, out list)) handlers[eventName] = list = new List<SocketIOCallback>();
				list.Add(callback);
			}
			return this;
		}

		public Socket On(SocketIOEventTypes type, SocketIOCallback callback)
		{
			return On(TypeName(type), callback);
		}

		static string TypeName(SocketIOEventTypes type)
		{
			switch (type)
			{
				case SocketIOEventTypes.Error: return "error";
				default: return type.ToString();
			}
		}

		/// <summary>Sends an event; the arguments (strings, numbers, dictionaries, lists...) go out as JSON values.</summary>
		public Socket Emit(string eventName, params object[] args)
		{
			// Each argument is turned into JSON text now (Newtonsoft, as the scripts' other JSON) and
			// handed to the package as a System.Text.Json element, so it goes out unchanged.
			var data = (args ?? new object[0])
				.Select(a => (object)System.Text.Json.JsonDocument.Parse(JsonConvert.SerializeObject(a)).RootElement.Clone())
				.ToList();
			lock (sendLock)
			{
				sendChain = sendChain.ContinueWith(async _ =>
				{
					try { await client.EmitAsync(eventName, data); }
					catch (Exception e) { FireError("Emit " + eventName + " failed: " + e.GetBaseException().Message); }
				}, TaskScheduler.Default).Unwrap();
			}
			return this;
		}

		void Receive(string eventName, string rawText)
		{
			object[] args;
			try
			{
				// Dates stay the strings they were sent as.
				var reader = new JsonTextReader(new System.IO.StringReader(rawText)) { DateParseHandling = DateParseHandling.None };
				var all = JArray.Load(reader);
				args = all.Skip(1).Select(ToPlain).ToArray();
			}
			catch (Exception)
			{
				args = new object[0];
			}
			Fire(eventName, rawText, args);
		}

		void FireError(string message)
		{
			Fire("error", JsonConvert.SerializeObject(new object[] { "error", message }), new object[] { message });
		}

		void Fire(string eventName, string payload, object[] args)
		{
			SocketIOCallback[] list;
			lock (handlers)
			{
				List<SocketIOCallback> found;
				if (!handlers.TryGetValue(eventName, out found)) return;
				list = found.ToArray();
			}
			var packet = new Packet(payload);
			Manager.Dispatch(() =>
			{
				foreach (var cb in list)
				{
					try { cb(this, packet, args); }
					catch (Exception e) { UnityEngine.Debug.LogError("Socket handler for " + eventName + " threw: " + e); }
				}
			});
		}

		/// <summary>JSON as plain objects: Dictionary&lt;string,object&gt;, List&lt;object&gt;, string, double, bool or null.</summary>
		static object ToPlain(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in (JObject)t) d[p.Key] = ToPlain(p.Value);
					return d;
				case JTokenType.Array: return t.Select(ToPlain).ToList();
				case JTokenType.Integer:
				case JTokenType.Float:
					return double.Parse(t.ToString(Formatting.None), System.Globalization.CultureInfo.InvariantCulture);
				case JTokenType.Boolean: return t.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined: return null;
				default: return t.ToString();
			}
		}
	}
}
