using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Xunit;

namespace UserWebControl.Tests
{
	/// <summary>
	/// Starts the example site and the test pages through example/run.sh on free loopback ports,
	/// and stops it afterwards.
	/// </summary>
	public class HostFixture : IDisposable
	{
		private readonly Process _host;
		private readonly string _site;
		public readonly string BaseUrl;

		public HostFixture()
		{
			string root = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "example", "run.sh")))
			{
				root = Path.GetDirectoryName(root);
			}
			_site = Path.Combine(Path.GetTempPath(), "dgsite" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_site);
			foreach (string dir in new[] { Path.Combine(root, "example"), Path.Combine(root, "tests", "pages") })
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					File.Copy(file, Path.Combine(_site, Path.GetFileName(file)));
				}
			}
			int port = FreePort();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(root, "example", "run.sh"));
			start.UseShellExecute = false;
			start.EnvironmentVariables["PORT"] = port.ToString();
			start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
			start.EnvironmentVariables["SITE"] = _site;
			_host = Process.Start(start);

			DateTime until = DateTime.Now.AddMinutes(4);
			while (true)
			{
				try
				{
					using (HttpClient client = new HttpClient())
					{
						if (client.GetAsync(BaseUrl + "Default.aspx").Result.StatusCode == HttpStatusCode.OK) break;
					}
				}
				catch (AggregateException) { }
				if (DateTime.Now > until || _host.HasExited) throw new Exception("the example site did not start");
				Thread.Sleep(1000);
			}
		}

		private static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			// SIGTERM lets run.sh stop nginx and the FastCGI server.
			Process.Start("kill", "-TERM " + _host.Id).WaitForExit();
			_host.WaitForExit(30000);
			Directory.Delete(_site, true);
		}
	}

	[CollectionDefinition("host")]
	public class HostCollection : ICollectionFixture<HostFixture> { }

	/// <summary>
	/// A browser's part: keeps the session cookie and the last page, and posts its hidden fields back.
	/// </summary>
	public class Browser
	{
		private readonly HttpClient _client;
		private string _path;
		public string Html;

		public Browser(HostFixture host)
		{
			_client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
			_client.BaseAddress = new Uri(host.BaseUrl);
		}

		public string Get(string path)
		{
			_path = path;
			return Read(_client.GetAsync(path).Result);
		}

		public string PostBack(string target, string argument, params string[] fields)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\"[^>]*?value=\"([^\"]*)\""))
			{
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			}
			form["__EVENTTARGET"] = target;
			form["__EVENTARGUMENT"] = argument;
			// The fields given replace hidden fields of the same name; a name may be given twice.
			for (int i = 0; i < fields.Length; i += 2)
			{
				form.Remove(fields[i]);
			}
			List<KeyValuePair<string, string>> body = new List<KeyValuePair<string, string>>(form);
			for (int i = 0; i < fields.Length; i += 2)
			{
				body.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
			}
			return Read(_client.PostAsync(_path, new FormUrlEncodedContent(body)).Result);
		}

		private string Read(HttpResponseMessage response)
		{
			Html = response.Content.ReadAsStringAsync().Result;
			Assert.True(response.StatusCode == HttpStatusCode.OK, Html);
			return Html;
		}

		/// <summary>The value of a hidden field of the last page, as the browser posts it.</summary>
		public string Hidden(string name)
		{
			return HttpUtility.HtmlDecode(Regex.Match(Html, "name=\"" + name + "\"[^>]*?value=\"([^\"]*)\"").Groups[1].Value);
		}

		/// <summary>The lines the example page wrote into its label.</summary>
		public string Result
		{
			get { return HttpUtility.HtmlDecode(Regex.Match(Html, "<span id=\"result\">(.*?)</span>").Groups[1].Value.Replace("<br>", "\n")); }
		}

		/// <summary>The markup that a control with this id rendered, up to the next control's heading.</summary>
		public string Control(string id)
		{
			int start = Html.IndexOf("<div id=\"" + id + "_Top\"");
			int end = Html.IndexOf("<h3>", start);
			return end < 0 ? Html.Substring(start) : Html.Substring(start, end - start);
		}
	}
}
