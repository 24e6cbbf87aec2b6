/*
 * Boots the first scene end to end: the account loaded and saved in the save folder, and the
 * catalogue and version information downloaded from a local HTTP server. The game reaches that
 * server because HttpClient.DefaultProxy is pointed at it. Boot resets the engine, sets the save
 * folder, reachability and proxy, and builds the first scene. It then waits up to about ten
 * seconds for downloads to finish and steps two more frames before handing back Game.Instance.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstSceneLoadsTheAccountAskForLevelOneAndQuitSaves()
	{
		TestWorld.Fresh();
		FirstScene.Build();
		// Gives the first scene up to 200 frames to load the account and move on to the "Menu_en"
		// level.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "Menu_en", 200));

		Game game = Game.Instance;
		Assert.Equal("1", game.m_account.m_user_id);
		Assert.Equal(3, game.m_account.get_counter("liveup"));
		Grades grades = game.GetComponent<Grades>();
		Assert.Equal(1, grades.Rank);
		Assert.All(grades.Missions, m => Assert.Equal(1, m.stars));
		Assert.NotNull(game.m_account.m_grade);

		game.m_account.Coins = 1234;
		game.m_account_dirty = true;
		Application.Quit();
		// Quitting saves a dirty account and clears the flag. Loading user "1" from disk shows the
		// saved coins.
		Assert.False(game.m_account_dirty);
		Assert.Equal(1234u, Stockage.AccountManager.Load("1").Coins);
	}

	/// <summary>A local server the game's fixed addresses reach through the standard proxy setting.</summary>
	sealed class Server : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which Port reads back from the bound endpoint.
		/// </summary>
		readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

		public Server(Func<string, byte[]> answer)
		{
			m_listener.Start();
			// A background thread, so an accept still waiting does not keep the test process
			// alive.
			new Thread(() =>
			{
				try
				{
					while (true)
						using (TcpClient c = m_listener.AcceptTcpClient())
						using (NetworkStream s = c.GetStream())
						{
							StreamReader r = new StreamReader(s, Encoding.ASCII);
							// The request line reads "METHOD url VERSION", so the second token is
							// the requested path.
							string url = r.ReadLine().Split(' ')[1];
							// Header lines are skipped up to the blank line that ends them. The
							// request body is never read.
							while (r.ReadLine() != string.Empty) { }
							byte[] body = answer(url);
							// Content-Length together with Connection: close tells the client
							// where the body ends. The using blocks then close the socket.
							byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
							s.Write(head, 0, head.Length);
							s.Write(body, 0, body.Length);
						}
				}
				catch (SocketException) { }
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { m_listener.Stop(); }
	}

	static Game Boot(string path, int port)
	{
		Engine.Reset();
		Application.persistentDataPath = path;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		FirstScene.Build();
		Engine.Frame();
		// 1000 × 10 ms caps the wait for downloads at about ten seconds.
		for (int i = 0; i < 1000 && Engine.Downloading; i++) Thread.Sleep(10);
		Engine.Frames(2);
		return Game.Instance;
	}

	[Fact]
	public void CatalogueDownloadReplacesTheFileAndVersionLinesGiveANewVersion()
	{
		string path = TestWorld.Fresh();
		Catalogue.Catalogue served = new Catalogue.Catalogue();
		served.version = "7";
		served.goods = new Catalogue.Good[] { new Catalogue.Good { productcode = "idAmmo12", name = "served" } };
		served.save();
		// The saved catalogue's bytes become the server's answer. The local file is deleted so
		// that version "7" can only come from the download.
		byte[] blob = File.ReadAllBytes(Catalogue.Catalogue.Filename);
		File.Delete(Catalogue.Catalogue.Filename);

		Game game;
		using (Server server = new Server(url => url.EndsWith("/avad") ? blob : Encoding.ASCII.GetBytes("VersionCode=5\nVersionDisplayCode=2.0\n\n")))
			game = Boot(path, server.Port);
		Assert.Equal("7", game.m_catalogue.version);
		Assert.Equal("served", game.find_good("idAmmo12").name);
		Assert.True(game.NewVersionAvailable);
		Assert.Equal("2.0", game.NewVersionDisplay);
		Assert.Equal(5, game.NewVersionCode);

		// Server down: the file on disk is used and no version is announced.
		int closed;
		// The server is stopped as soon as it is made, so the game meets a closed port.
		using (Server down = new Server(url => null)) closed = down.Port;
		game = Boot(path, closed);
		// The catalogue saved by the earlier download is still on disk and is loaded instead.
		Assert.Equal("7", game.m_catalogue.version);
		Assert.False(game.NewVersionAvailable);
	}
}
