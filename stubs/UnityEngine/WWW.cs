// Stand-in for Unity's WWW: a real HTTP GET on a background task with a short timeout; when it
// fails (offline, bad address) it ends done with error set. A coroutine may yield it.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		volatile bool done;
		string _text = "", _error;
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(url))
					{
						_text = await r.Content.ReadAsStringAsync();
						if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception ex) { _error = ex.Message; if (string.IsNullOrEmpty(_error)) _error = ex.GetType().Name; }
				done = true;
			});
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? _error : null; } }
		public string text { get { return done ? _text : ""; } }
		public override bool keepWaiting { get { return !done; } }
		public void Dispose() { }
	}
}
