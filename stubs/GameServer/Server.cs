// Stands in for the game's servers on 127.0.0.1: POST <group>/<action> answers Spy.<Group>.Response<Action> read from
// <data>/api/<group>/<action>.json (protobuf JSON; status and error message from an optional <action>.status: "CODE message"),
// in the envelope (with the server's Unix time) and encryption that RequestObject reads; GET serves any other file under the data
// folder (assets, images), and a master data file from its text tables beside it (<file>.txt, encoded by MasterFile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Jallalio.Networking;
using Proto.Api.Response;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		public static readonly string DefaultDataFolder = Path.Combine(AppContext.BaseDirectory, "GameServerData");

		public string DataFolder { get; }
		public string URLRoot { get; }
		// While set, requests are held unanswered (a server that does not answer in time).
		public bool Holding { get; set; }
		public IReadOnlyList<ReceivedRequest> Requests { get { lock (requests) return requests.ToArray(); } }

		readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
		readonly HttpListener listener = new HttpListener();
		readonly CancellationTokenSource stop = new CancellationTokenSource();

		public Server(string dataFolder = null, int port = 0)
		{
			DataFolder = Path.GetFullPath(dataFolder ?? DefaultDataFolder);
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			URLRoot = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(URLRoot);
			listener.Start();
			Task.Run(Accept);
		}

		// Points the game's three URL roots (Jallalio.Environment) at this server.
		public void UseForGame()
		{
			Jallalio.Environment.GameServerURLRoot = URLRoot;
			Jallalio.Environment.MasterServerURLRoot = URLRoot;
			Jallalio.Environment.ImageServerURLRoot = URLRoot;
		}

		public void Dispose()
		{
			stop.Cancel();
			listener.Close();
		}

		async Task Accept()
		{
			while (listener.IsListening)
			{
				var context = await listener.GetContextAsync();
				_ = Task.Run(() => Answer(context));
			}
		}

		async Task Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
			var body = new MemoryStream();
			request.InputStream.CopyTo(body);
			var uidToken = request.Headers["X-Uid-Token"];
			lock (requests)
				requests.Add(new ReceivedRequest(path, Decrypt(body.ToArray()), request.Headers["X-Token"],
					string.IsNullOrEmpty(uidToken) ? null : DecryptUid(uidToken)));
			while (Holding && !stop.IsCancellationRequested)
				await Task.Delay(10);

			var reply = request.HttpMethod == "POST" ? AnswerApi(path) : ReadDataFile(path);
			var code = 200;
			if (reply == null)
			{
				code = 404;
				reply = new byte[0];
			}
			context.Response.StatusCode = code;
			context.Response.ContentLength64 = reply.Length;
			await context.Response.OutputStream.WriteAsync(reply);
			context.Response.Close();
		}

		byte[] AnswerApi(string path)
		{
			var file = Path.Combine(DataFolder, "api", path + ".json");
			var parts = path.Split('/');
			var type = parts.Length == 2 && File.Exists(file) ? ResponseType(parts[0], parts[1]) : null;
			if (type == null)
				return null;
			var descriptor = (MessageDescriptor)type.GetProperty("Descriptor").GetValue(null);
			var message = JsonParser.Default.Parse(File.ReadAllText(file), descriptor);

			var header = new ResponseHeader { Token = Guid.NewGuid().ToString("N"), SqliteVersion = SqliteVersion(),
				ServerTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
			var statusFile = Path.ChangeExtension(file, ".status");
			if (File.Exists(statusFile))
			{
				var status = File.ReadAllText(statusFile).Trim().Split(' ', 2);
				header.Status = int.TryParse(status[0], out var number) ? number : (int)Enum.Parse<ResStatusCode>(status[0]);
				header.ErrorMsg = status.Length > 1 ? status[1] : "";
			}
			var envelope = new Response { Header = header, Body = message.ToByteString() };
			return Encrypt(envelope.ToByteArray());
		}

		// Spy.<Group>.Response<Action>: "get_user_list" names ResponseGetUserList.
		static Type ResponseType(string group, string action)
		{
			static string Pascal(string s) { return string.Concat(s.Split('_').Select(w => w.Length == 0 ? w : char.ToUpperInvariant(w[0]) + w.Substring(1))); }
			return typeof(Keystore).Assembly.GetType("Spy." + Pascal(group) + ".Response" + Pascal(action));
		}

		// The master data version served: the highest folder under sqlites/.
		int SqliteVersion()
		{
			var folder = Path.Combine(DataFolder, "sqlites");
			if (!Directory.Exists(folder))
				return 0;
			return Directory.GetDirectories(folder).Select(d => int.TryParse(Path.GetFileName(d), out var v) ? v : 0).DefaultIfEmpty(0).Max();
		}

		byte[] ReadDataFile(string path)
		{
			var file = Path.GetFullPath(Path.Combine(DataFolder, path));
			if (!file.StartsWith(DataFolder + Path.DirectorySeparatorChar))
				return null;
			if (!File.Exists(file))
				return File.Exists(file + ".txt") ? MasterFile.Encode(File.ReadAllText(file + ".txt")) : null;
			return File.ReadAllBytes(file);
		}

		static Aes Cipher(PaddingMode padding)
		{
			var aes = Aes.Create();
			aes.Key = Encoding.UTF8.GetBytes(Keystore.GetEncryptionKey());
			aes.IV = Encoding.UTF8.GetBytes(Keystore.GetEncryptionIV());
			aes.Padding = padding;
			return aes;
		}

		// The request body: Base64 text of AES-CBC with zero padding (API.Encrypt); the padding zeros are dropped.
		static byte[] Decrypt(byte[] body)
		{
			if (body.Length == 0)
				return body;
			var aes = Cipher(PaddingMode.Zeros);
			var plain = aes.DecryptCbc(Convert.FromBase64String(Encoding.UTF8.GetString(body)), aes.IV, PaddingMode.Zeros);
			var length = plain.Length;
			while (length > 0 && plain[length - 1] == 0)
				length--;
			return plain.AsSpan(0, length).ToArray();
		}

		// The response: Base64 text of AES-CBC with PKCS7 padding (API.Decrypt).
		static byte[] Encrypt(byte[] plain)
		{
			var aes = Cipher(PaddingMode.PKCS7);
			return Encoding.UTF8.GetBytes(Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV)));
		}

		const string UidPrivateKey = "<RSAKeyValue><Modulus>0cGf00IZOTS1hzsM2o4f/eQTzywHfa9i/V/03OXNf6BRpl6nOnnxbc9X3LlaEPPqBmIlPvg/SZ3FBT36tC12FXkaXTq6kSIytVv3lqb1oRbE7hefVafEz8kqwTdGIRcRhjmDPRJy4yDfV56k/k6HKw+PrerDkW664CwHH9GTqsc=</Modulus><Exponent>AQAB</Exponent><P>7D1WVywc+a2zFSMX7GmkEtPgVcL5Y281JL8gSN2m72NuI2Q9HrUYv844uutbwZ4mGXgELUoeaQ8Q5a83WDE1NQ==</P><Q>400xphHXH0uJ/ngSoExfUlnzueMtH/o8aoZOL9tDzFCLlMGztpTIgBxrNILGjwCLMqMuAvrdRMWJCfevkhiLiw==</Q><DP>G8yb/GYUgs0N5c7bYdaMmCqWm4D2F91eQ5S6F9j9a+4nZ8LD7nkhEHET++r2QTJ7CUQ2OZ4fNf2v31dfC+G+gQ==</DP><DQ>L03WYlBeK8Ylvs6wWanrQJE11t6/emMyhZzT0sPYFUJB+kBhrULDg13mtbPtrL8ZOP2aysX4nKJbhbaFVGtFRw==</DQ><InverseQ>cwSJZbwM/1r17XWmSun5MKbcpqp7Er+JG6mawmgh/v0w2KMuX4I0a0YSVBl8Nnbn5T6ItGVR9+5uha+9VIli0w==</InverseQ><D>CVYJ7BhEESTEc6lwMAYlbGKLcywthS2aRVbRCkf8NpMHL1WFMfgdg9q3uW5SkPCaWQBjUgMwpfEsxMf2cbCYUdW5Pi+HbWHsuerWmkUs0bMG27TBJZUDsBT5nQ44MNQuPMPBSFRsj9XYbmr9ERujDlBhzeQGIFo+pZ+oVMAOrSk=</D></RSAKeyValue>";

		// The UID token header: the UID, RSA-encrypted with Keystore's public key (Misc.RSAEncrypt), then Base64.
		static string DecryptUid(string token)
		{
			var rsa = RSA.Create();
			rsa.FromXmlString(UidPrivateKey);
			return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(token), RSAEncryptionPadding.Pkcs1));
		}
	}
}
