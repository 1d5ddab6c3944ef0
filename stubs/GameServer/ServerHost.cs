// Stands in for the game's server: the loopback HTTP host. Every POST /<Endpoint> (form-urlencoded)
// is answered with {"Header":{Code,Message,SubCode,SubMessage},"Data":{…}}; one stdout line per request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class ServerHost : IDisposable
	{
		public string Url { get; private set; }
		public State State { get; private set; }
		WebApplication app;

		/// <summary>Starts listening on url (port 0 picks a free port; Url gives the real one). The new-user
		/// template is st_TemplatePath, or NewUser.json beside the assembly.</summary>
		public static ServerHost Start(string url, string st_TemplatePath = null)
		{
			ServerHost serverHost = new ServerHost();
			serverHost.State = new State(File.ReadAllText(st_TemplatePath ?? Path.Combine(AppContext.BaseDirectory, "NewUser.json")));
			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls(url);
			serverHost.app = builder.Build();
			serverHost.app.Run(serverHost.Handle);
			serverHost.app.StartAsync().GetAwaiter().GetResult();
			serverHost.Url = serverHost.app.Urls.First().TrimEnd('/') + "/";
			return serverHost;
		}

		public void WaitForShutdown() { app.WaitForShutdown(); }
		public Task StopAsync() { return app.StopAsync(); }
		public void Dispose() { app.StopAsync().GetAwaiter().GetResult(); ((IDisposable)app).Dispose(); }

		async Task Handle(HttpContext context)
		{
			Req req = new Req { st_Endpoint = context.Request.Path.Value.Trim('/').Split('/').Last(), state = State };
			if (context.Request.HasFormContentType)
			{
				foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> kv in await context.Request.ReadFormAsync())
				{
					req.ht_Form[kv.Key] = kv.Value.ToString();
				}
			}
			if (req.S("st_UserToken") == null && context.Request.Headers.ContainsKey("st_UserToken"))
			{
				req.ht_Form["st_UserToken"] = context.Request.Headers["st_UserToken"].ToString();
			}
			Reply reply = Dispatch(req);
			Console.WriteLine(req.st_Endpoint + " " + reply.Code);
			JObject jo_Body = new JObject(
				new JProperty("Header", new JObject(new JProperty("Code", reply.Code), new JProperty("Message", reply.Message),
					new JProperty("SubCode", reply.SubCode), new JProperty("SubMessage", reply.SubMessage))),
				new JProperty("Data", reply.Data));
			context.Response.ContentType = "application/json; charset=utf-8";
			await context.Response.WriteAsync(jo_Body.ToString(Formatting.None));
		}

		Reply Dispatch(Req req)
		{
			MethodInfo methodInfo = typeof(Endpoints).GetMethod(req.st_Endpoint, BindingFlags.Public | BindingFlags.Static);
			if (methodInfo == null) return new Reply(Codes.ERROR, "Endpoint Not Exists");
			lock (State)
			{
				req.user = State.ByToken(req.S("st_UserToken"));
				if (req.user == null && req.st_Endpoint != "Login_v4" && req.st_Endpoint != "Signup")
				{
					return new Reply(Codes.ERROR, "UserToken Not Exists");
				}
				try
				{
					return (Reply)methodInfo.Invoke(null, new object[] { req });
				}
				catch (TargetInvocationException e)
				{
					Console.Error.WriteLine(e.InnerException);
					return new Reply(Codes.ERROR, e.InnerException.Message);
				}
			}
		}
	}

	/// <summary>Result codes, spelled as the client's WWWHelper constants.</summary>
	public static class Codes
	{
		public const string OK = "OK", NOT_EXISTS = "NOT_EXISTS", LACK = "LACK", ALREADY = "ALREADY", DUPLICATED = "DUPLICATED",
			FAIL = "FAIL", ERROR = "ERROR", FULL = "FULL", NO_REGISTRATION = "NO_REGISTRATION", TERM_CHECK = "TERM_CHECK",
			SIGN_UP = "SIGN_UP", SIGN_OUT = "SIGN_OUT", OVERTIME_TOKEN = "OVERTIME_TOKEN";
	}

	/// <summary>One request: endpoint name, form fields (all text), the user its token names.</summary>
	public class Req
	{
		public string st_Endpoint;
		public Dictionary<string, string> ht_Form = new Dictionary<string, string>();
		public State state;
		public User user;
		public JObject Data { get { return user.jo_Data; } }

		public string S(string st_Key) { string st_Value; return ht_Form.TryGetValue(st_Key, out st_Value) ? st_Value : null; }
		public int I(string st_Key, int it_Default = 0)
		{
			int it_Value;
			return int.TryParse(S(st_Key), NumberStyles.Integer, CultureInfo.InvariantCulture, out it_Value) ? it_Value : it_Default;
		}
		/// <summary>Floats come formatted with the device culture: ',' or '.' as decimal separator.</summary>
		public float F(string st_Key)
		{
			float fl_Value;
			return float.TryParse((S(st_Key) ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out fl_Value) ? fl_Value : 0f;
		}
	}

	public class Reply
	{
		public string Code, Message, SubCode = "", SubMessage = "";
		public JObject Data = new JObject();
		public Reply(string st_Code = Codes.OK, string st_Message = "") { Code = st_Code; Message = st_Message; }
		public Reply Add(string st_Key, object ob_Value) { Data[st_Key] = ob_Value == null ? JValue.CreateNull() : JToken.FromObject(ob_Value); return this; }
	}
}
