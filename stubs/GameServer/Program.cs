// Stands in for the game's server: starts the loopback stand-in until the process is stopped.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			// --urls <url> (as ASP.NET takes it), else ASPNETCORE_URLS, else the client's default.
			string st_Url = Environment.GetEnvironmentVariable("ASPNETCORE_URLS") ?? "http://127.0.0.1:5080";
			// --user-template <json>: the data a new user starts with (default NewUser.json).
			string st_Template = null, st_Coupons = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--urls") st_Url = args[i + 1];
				if (args[i] == "--user-template") st_Template = args[i + 1];
				// --coupons <json>: {"<code>": {"st_EventSubSort", "st_EventSubCount"[, "st_CouponKind"]}, …}
				if (args[i] == "--coupons") st_Coupons = args[i + 1];
			}
			ServerHost serverHost = ServerHost.Start(st_Url.Split(';')[0], st_Template);
			if (st_Coupons != null)
			{
				foreach (JProperty jp in JObject.Parse(File.ReadAllText(st_Coupons)).Properties()) serverHost.State.ht_Coupon[jp.Name] = (JObject)jp.Value;
			}
			Console.WriteLine("GameServer listening on " + serverHost.Url);
			serverHost.WaitForShutdown();
		}
	}
}
