// Stand-ins for sharing (Facebook, Twitter), the store's rate prompt and the analytics service:
// they print and keep what they were given.
using System;
using System.Collections.Generic;

public static class Sharing
{
	public static readonly List<string> Posts = new List<string>();

	public static void Facebook(string Link) => Post("facebook", Link);
	public static void Twitter(string Text) => Post("twitter", Text);
	public static void RateApp(string AppName) => Post("rate", AppName);

	static void Post(string Where, string What)
	{
		Posts.Add(Where + ": " + What);
		Console.WriteLine("[" + Where + "] " + What);
	}
}

public static class Analytics
{
	public static readonly List<string> Events = new List<string>();

	public static void Log(string Event, string Data)
	{
		Events.Add(Event + ": " + Data);
		Console.WriteLine("[analytics] " + Event + ": " + Data);
	}
}
