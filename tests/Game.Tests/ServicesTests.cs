/*
 * Runs two services inside the test host: TrackMgr passing an event on to the GoogleAnalyticsV3
 * event list, and LocationReader finding a country code. For the location test, Host.HostMap sends
 * both service host names to one HttpListener on a free local port. The Serve thread answers the
 * reader's requests in place of the network, and the status it returns decides whether a country
 * code arrives.
 */
using System;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	[Fact]
	public void TrackSendsTheEventToAnalytics()
	{
		Host.Build(() =>
		{
			var tracker = Make("TrackMgr");
			Add<GoogleAnalyticsV3>(tracker);
			Add<TrackMgr>(tracker);
		});
		// One frame lets the components start. Events logged during startup are then cleared, so
		// Assert.Single sees only the Track call, and its numeric value 120 arrives as the string
		// "120".
		Host.RunFrames(1);
		GoogleAnalyticsV3.events.Clear();
		TrackMgr.Track("Battle", "Win", "Stage 3", 120);
		var e = Assert.Single(GoogleAnalyticsV3.events);
		Assert.Equal(new[] { "Battle", "Win", "Stage 3", "120" }, e);
	}

	/// <summary>A local server in place of the IP and country services the code names.</summary>
	static HttpListener Serve(int port, Func<string, Tuple<int, string>> reply)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		// Requests are handled on a background thread so the test thread can keep running frames,
		// and so the thread cannot keep the process alive.
		new Thread(() =>
		{
			// Disposing the listener at the end of the using block stops it. GetContext then
			// throws, the empty catch swallows that, and the IsListening check ends the loop.
			while (listener.IsListening)
			{
				try
				{
					var c = listener.GetContext();
					var r = reply(c.Request.Url.AbsolutePath);
					c.Response.StatusCode = r.Item1;
					var bytes = System.Text.Encoding.UTF8.GetBytes(r.Item2);
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
				catch (Exception) { }
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static int FreePort()
	{
		// Binding to port 0 makes the system choose a free port. The listener is stopped at once
		// so that HttpListener can take the port.
		var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	[Theory]
	[InlineData(200, "ID")]
	[InlineData(500, "")]
	public void LocationReaderTakesTheCountryFromTheServer(int status, string expected)
	{
		int port = FreePort();
		Host.HostMap = "checkip.dyndns.org=127.0.0.1:" + port + ",freegeoip.net=127.0.0.1:" + port;
		// These results are static, so they are reset to keep a country code from an earlier test
		// from passing the assertion.
		LocationReader.countryCode = string.Empty;
		LocationReader.isLocationFound = false;
		// The root path gets the IP page with status 200. Every other path gets the theory's
		// status, and only a 200 reply carries the JSON with country code ID.
		using (var server = Serve(port, path => path == "/"
			? Tuple.Create(200, "<html><body>Current IP Address: 203.0.113.7</body></html>")
			: Tuple.Create(status, status == 200 ? "{\"ip\":\"203.0.113.7\",\"country_code\":\"ID\"}" : "error")))
		{
			Host.Build(() => Add<LocationReader>(Make("LocationReader")));
			// Each poll sleeps 5 ms to give the server thread time to answer. The result of
			// RunUntil is not asserted, so in the 500 case, where no country arrives, the smaller
			// limit only bounds the wait before countryCode is checked to still be empty.
			Host.RunUntil(() => { Thread.Sleep(5); return LocationReader.isLocationFound; }, expected == "" ? 400 : 4000);
			Assert.Equal(expected, LocationReader.countryCode);
		}
	}
}
