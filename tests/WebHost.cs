/*
 * Runs the module's web pages inside the test process. WebHost copies the web files and the test
 * output's assemblies into a temporary root, sets the logged-in user in Web.config, builds and
 * fills the database, and then starts an ASP.NET application domain on that root. Browser sends
 * each request through AspNetHost.Process across the domain boundary and gets back status,
 * redirect target, cookie and body. Browser keeps the session cookie between calls, follows
 * redirects, and builds every post from the inputs in the last page it received.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace Welririx.CDR.Use.Tests
{
	/// <summary>
	/// Serves the module's web root in process, as the shell and pages do on the server: a copy of the
	/// views, Web.config and strings with the built assemblies, on a database built from the schema files.
	/// </summary>
	public sealed class WebHost : IDisposable
	{
		/// <summary>
		/// Proxy to the AspNetHost object that lives in the web application's own app domain; every
		/// request goes through it.
		/// </summary>
		private readonly AspNetHost m_Host;
		private readonly string m_Root;
		public TestDatabase Database { get; private set; }

		/// <summary>The example's data, as the start loads it.</summary>
		public static string Sample
		{
			// Reads the file again on each get; tests pass it to the constructor, which runs it.
			get { return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "sample.sql")); }
		}

		/// <summary>
		/// The user replaces every value="JSMITH" text in the copied Web.config, so it only takes
		/// effect while Web.config carries that exact attribute.
		/// </summary>
		public WebHost(string data, string user = "JSMITH")
		{
			string src = FindSource();
			m_Root = Path.Combine(Path.GetTempPath(), "welririx-web-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(m_Root, "bin"));
			Directory.CreateDirectory(Path.Combine(m_Root, "App_Data"));
			// Only top-level files are copied; subfolders of src are not.
			foreach (string f in Directory.GetFiles(src).Where(f => !f.EndsWith(".cs") && !f.EndsWith(".csproj")))
				File.Copy(f, Path.Combine(m_Root, Path.GetFileName(f)));
			// The test output's assemblies go into bin, where the web application domain loads
			// them from.
			foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
				File.Copy(f, Path.Combine(m_Root, "bin", Path.GetFileName(f)));
			string config = File.ReadAllText(Path.Combine(m_Root, "Web.config"));
			File.WriteAllText(Path.Combine(m_Root, "Web.config"), config.Replace("value=\"JSMITH\"", "value=\"" + user + "\""));
			// The database file and its data are in place before the host exists, so they are
			// ready before the first request.
			Database = new TestDatabase(Path.Combine(m_Root, "App_Data", "welririx.db"));
			Database.Run(data);
			// Created last, after every file it needs is in the root.
			m_Host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", m_Root);
		}

		private static string FindSource()
		{
			// Walks up from the test output folder and stops at the first ancestor that has
			// src/Web.config.
			for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
			{
				string src = Path.Combine(d.FullName, "src");
				if (File.Exists(Path.Combine(src, "Web.config"))) return src;
			}
			throw new DirectoryNotFoundException("src/Web.config");
		}

		public Browser NewBrowser()
		{
			return new Browser(m_Host);
		}

		/// <summary>The result page of inspection 2 (A-1001), opened from Jane's to-do list.</summary>
		public Browser ResultPageOfInspection2()
		{
			// The same steps as Record in the result tests, with the default user reloaded
			// explicitly.
			Browser b = NewBrowser().Get("/ToDo.aspx?applet=Welririx.CDR.Use.UseInspectionCheckToDoListApplet");
			b.Post("ReloadInspection|btnReload", new Dictionary<string, string> { { "ebInspector", "JSMITH" } });
			return b.Post("OnRecordResult|btnOnRecordResult|gUseInspections", null, "gUseInspections$sel=0");
		}

		public void Dispose()
		{
			// Shutdown errors are ignored so that the database and the folder are still removed.
			try { HttpRuntime.Close(); } catch (Exception) { }
			Database.Dispose();
			// A folder that cannot be deleted is left behind instead of failing the test.
			try { Directory.Delete(m_Root, true); } catch (IOException) { }
		}
	}

	/// <summary>Runs one request in the web application's domain.</summary>
	public class AspNetHost : MarshalByRefObject
	{
		/// <summary>
		/// A null lease keeps the remoting object alive, so the proxy never expires between
		/// requests.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>Status, Location, Set-Cookie and body of one request.</summary>
		public string[] Process(string verb, string page, string query, string body, string cookie)
		{
			// Collects the response body as the runtime writes it.
			StringWriter output = new StringWriter();
			Request request = new Request(verb, page, query, body, cookie, output);
			HttpRuntime.ProcessRequest(request);
			// Waits up to 30 seconds for the request to end; after that it returns whatever has
			// been captured.
			request.EndOfRequestEvent.WaitOne(30000);
			return new[] { request.Status.ToString(), request.Location, request.SetCookie, output.ToString() };
		}

		/// <summary>
		/// Records the parts of the response the Browser needs while still passing each header on
		/// to the base class.
		/// </summary>
		private class Request : SimpleWorkerRequest
		{
			private readonly string m_Verb;
			private readonly byte[] m_Body;
			private readonly string m_Cookie;
			public int Status = 200;
			public string Location;
			public string SetCookie;
			public readonly System.Threading.ManualResetEvent EndOfRequestEvent = new System.Threading.ManualResetEvent(false);

			public Request(string verb, string page, string query, string body, string cookie, TextWriter output)
				: base(page, query, output)
			{
				m_Verb = verb;
				// A null body means a GET, and it turns off the form headers below.
				m_Body = body == null ? null : Encoding.UTF8.GetBytes(body);
				m_Cookie = cookie;
			}

			public override string GetHttpVerbName()
			{
				return m_Verb;
			}

			public override string GetKnownRequestHeader(int index)
			{
				// A body is always sent as a URL-encoded form, matching what Browser.Post builds.
				if (index == HeaderContentType && m_Body != null) return "application/x-www-form-urlencoded";
				if (index == HeaderContentLength && m_Body != null) return m_Body.Length.ToString();
				// Sends the session cookie, so each request continues the same session.
				if (index == HeaderCookie) return m_Cookie;
				return base.GetKnownRequestHeader(index);
			}

			public override byte[] GetPreloadedEntityBody()
			{
				return m_Body;
			}

			/// <summary>
			/// The whole body is handed over at once, so the runtime never asks for more.
			/// </summary>
			public override bool IsEntireEntityBodyIsPreloaded()
			{
				return true;
			}

			public override void SendStatus(int statusCode, string statusDescription)
			{
				Status = statusCode;
			}

			public override void SendKnownResponseHeader(int index, string value)
			{
				// Only the last Set-Cookie header is kept.
				if (index == HeaderLocation) Location = value;
				if (index == HeaderSetCookie) SetCookie = value;
				base.SendKnownResponseHeader(index, value);
			}

			/// <summary>
			/// The same capture for headers that arrive by name rather than by index.
			/// </summary>
			public override void SendUnknownResponseHeader(string name, string value)
			{
				if (name == "Location") Location = value;
				if (name == "Set-Cookie") SetCookie = value;
				base.SendUnknownResponseHeader(name, value);
			}

			public override void EndOfRequest()
			{
				base.EndOfRequest();
				// Releases the wait in Process.
				EndOfRequestEvent.Set();
			}
		}
	}

	/// <summary>A user at a browser: follows redirects, keeps the session cookie, posts the shown form.</summary>
	public class Browser
	{
		private readonly AspNetHost m_Host;
		/// <summary>
		/// Holds only the name=value part of the last Set-Cookie, without its attributes.
		/// </summary>
		private string m_Cookie;

		public Browser(AspNetHost host)
		{
			m_Host = host;
		}

		public string Url { get; private set; }
		public string Html { get; private set; }

		public Browser Get(string url)
		{
			return Send("GET", url, null);
		}

		private Browser Send(string verb, string url, string body)
		{
			// At most ten requests per call: the first plus up to nine redirects.
			for (int hops = 0; hops < 10; hops++)
			{
				string path = url.TrimStart('/');
				int q = path.IndexOf('?');
				// The leading slash is dropped and the query string is split off, because the
				// worker request takes them separately.
				string[] r = m_Host.Process(verb, q < 0 ? path : path.Substring(0, q), q < 0 ? "" : path.Substring(q + 1), body, m_Cookie);
				// Attributes after the first ';', such as path, are dropped.
				if (r[2] != null) m_Cookie = r[2].Split(';')[0];
				// Url keeps the last address requested, so after a redirect it names the page
				// actually shown.
				Url = url;
				Html = r[3];
				// A server error fails the test, with the page text as the message.
				if (r[0] == "500") throw new InvalidOperationException(Text);
				// Only a 3xx status that comes with a Location header counts as a redirect;
				// anything else is the final page.
				if (r[1] == null || !r[0].StartsWith("3")) return this;
				url = r[1];
				// Redirects are always followed as a GET without a body, as a browser does after a
				// form post.
				verb = "GET";
				body = null;
			}
			throw new InvalidOperationException("Too many redirects");
		}

		/// <summary>Posts the page's form with the command button's value, typed fields and ticked boxes.</summary>
		public Browser Post(string command, IDictionary<string, string> fields = null, params string[] ticked)
		{
			// Holds one value per field name; row ticks go in a separate list because one grid can
			// send several.
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Ticked rows stay ticked, as in a browser, unless the call ticks rows of that grid itself.
			List<string> rowTicks = new List<string>();
			foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
			{
				string tag = m.Value;
				string name = Attr(tag, "name");
				if (name == null) continue;
				string type = Attr(tag, "type") ?? "text";
				// Text and hidden inputs are posted with their decoded values, or empty when there
				// is none.
				if (type == "text" || type == "hidden") data[name] = HttpUtility.HtmlDecode(Attr(tag, "value") ?? "");
				// Only checked boxes are posted, with "on" when the box has no value attribute.
				if (type == "checkbox" && tag.Contains("checked") && !name.EndsWith("$sel")) data[name] = Attr(tag, "value") ?? "on";
				// Example: the page has row 0 of a grid ticked and the call passes that grid's
				// $sel=1, so only row 1 is sent; a call that names no row of that grid keeps row
				// 0.
				if (type == "checkbox" && tag.Contains("checked") && name.EndsWith("$sel") && !ticked.Any(t => t.StartsWith(name + "="))) rowTicks.Add(name + "=" + Attr(tag, "value"));
			}
			foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
				data[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
			if (fields != null)
				foreach (KeyValuePair<string, string> f in fields)
				{
					// A null field value removes the field from the post; any other value replaces
					// it or adds it.
					if (f.Value == null) data.Remove(f.Key);
					else data[f.Key] = f.Value;
				}
			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> f in data) body.Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value)).Append('&');
			foreach (string t in ticked.Concat(rowTicks))
			{
				// A tick is split at its last '=', so the value is whatever follows that sign.
				int eq = t.LastIndexOf('=');
				body.Append(HttpUtility.UrlEncode(t.Substring(0, eq))).Append('=').Append(HttpUtility.UrlEncode(t.Substring(eq + 1))).Append('&');
			}
			// The command goes last under __cmd, naming the handler and the control that raised
			// it.
			body.Append("__cmd=").Append(HttpUtility.UrlEncode(command));
			string action = HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
			// A relative form action loses any leading "./" or "/" and becomes a rooted path.
			return Send("POST", action.StartsWith("/") ? action : "/" + action.TrimStart('.', '/'), body.ToString());
		}

		private static string Attr(string tag, string name)
		{
			// The whitespace required before the name stops "name" from matching inside a longer
			// attribute such as data-name; only double-quoted values are found.
			Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		/// <summary>The value shown in a text box.</summary>
		public string Value(string name)
		{
			// Returns the first input with that name: null when no such input exists, empty when
			// it has no value attribute.
			Match m = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
			return m.Success ? HttpUtility.HtmlDecode(Attr(m.Value, "value") ?? "") : null;
		}

		/// <summary>The page as text, tags removed.</summary>
		public string Text
		{
			// Tags are replaced by spaces so that the text of neighbouring elements does not run
			// together.
			get { return HttpUtility.HtmlDecode(Regex.Replace(Html ?? "", "<[^>]+>", " ")); }
		}

		/// <summary>The cells of the grid's rows, one string a row, cells joined by "|".</summary>
		public List<string> Rows(string gridId)
		{
			// The id only has to end with gridId; when no such table exists, the list is empty.
			Match table = Regex.Match(Html, "<table class=\"grid\" id=\"[^\"]*" + gridId + "\">(.*?)</table>", RegexOptions.Singleline);
			List<string> rows = new List<string>();
			// Only rows whose first cell holds the tick input are read, which skips header rows;
			// the tick cell is left out and inner tags are stripped from each remaining cell.
			foreach (Match tr in Regex.Matches(table.Groups[1].Value, "<tr><td><input[^>]*/></td>(.*?)</tr>", RegexOptions.Singleline))
				rows.Add(string.Join("|", Regex.Matches(tr.Groups[1].Value, "<td>(.*?)</td>").Cast<Match>().Select(c => HttpUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]+>", "")))));
			return rows;
		}
	}
}
