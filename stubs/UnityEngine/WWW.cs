// Stand-in for UnityEngine.WWW (Unity is not here; see README): a real HTTP GET on a background task.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        string body = "", failure;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { failure = e.InnerException?.Message ?? e.Message; }
                done = true;
            });
        }

        public bool isDone { get { return done; } }
        public string text { get { return done ? body : ""; } }
        public string error { get { return done ? failure : null; } }
        public override bool keepWaiting { get { return !done; } }
        /// <summary>
        /// Does nothing in this stub; Unity's Dispose aborts a download still running.
        /// </summary>
        public void Dispose() { }
    }
}
