// The start: does the engine's part for the game's first scene and no more. It creates the
// persistent root that scene holds ("ContextLauncher" with LaunchContextBehaviour, and BTWGA with
// its GoogleAnalyticsV3 set before the object is activated, as the engine sets inspector fields
// before Awake), then runs the stand-in's frame loop until stopped, or for --seconds N.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		float seconds = -1f;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], CultureInfo.InvariantCulture);
		}

		GameObject root = new GameObject("ContextLauncher");
		root.SetActive(false);
		root.AddComponent<LaunchContextBehaviour>();
		GoogleAnalyticsV3 analytics = root.AddComponent<GoogleAnalyticsV3>();
		root.AddComponent<BTWGA>().googleAnalytics = analytics;
		root.SetActive(true);

		Stopwatch clock = Stopwatch.StartNew();
		while (seconds < 0f || Time.time < seconds)
		{
			FrameLoop.Step();
			// Runs at the frame rate the game asks for, as the engine would.
			int wait = (int)(Time.realtimeSinceStartup * 1000f - clock.ElapsedMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
		}
		return 0;
	}
}
