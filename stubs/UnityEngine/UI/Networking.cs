// Stand-in for WWW, WWWForm and UnityEngine.Networking.UnityWebRequest: each request hands on to
// HttpClient in the background (5 s timeout); the first look at whether it is done waits for it, so a
// request takes no game time however fast the frames are stepped. With nothing answering it reports a
// network error. WWW reads file:// URLs and plain paths from disk at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Networking.WebRequestJob job;

        public WWW(string url)
        {
            job = Networking.WebRequestJob.Start(url, null, true);
        }

        public bool isDone => job.done;
        public string text => job.text ?? "";
        public string error => job.error;

        public override bool keepWaiting => !job.done;

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // One request, run on the thread pool; finished is set last, after the results.
    internal class WebRequestJob
    {
        /// <summary>
        /// Requests time out after 5 s, which this stub reports as a network error reading "Request
        /// timeout". Unity's UnityWebRequest has no timeout unless one is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        private volatile bool finished;
        private Task task;

        public bool done
        {
            get
            {
                if (!finished && task != null) task.Wait(TimeSpan.FromSeconds(6));
                return finished;
            }
        }
        public string text;
        public string error;
        public long responseCode;
        public bool networkError;

        public static WebRequestJob Start(string url, WWWForm form, bool readFiles)
        {
            var job = new WebRequestJob();
            string path = null;
            if (readFiles)
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = new Uri(url).LocalPath;
                else if (!url.Contains("://")) path = url;
            }
            if (path != null)
            {
                try
                {
                    job.text = File.ReadAllText(path);
                }
                catch (Exception e)
                {
                    job.error = e.Message;
                    job.networkError = true;
                }
                job.finished = true;
                return job;
            }
            job.task = Task.Run(() => job.Run(url, form));
            return job;
        }

        private async Task Run(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                using (response)
                {
                    responseCode = (long)response.StatusCode;
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                networkError = true;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            finished = true;
        }
    }

    public class DownloadHandler
    {
        private readonly WebRequestJob job;

        internal DownloadHandler(WebRequestJob job) { this.job = job; }

        public string text => job != null && job.done ? job.text : null;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal WebRequestJob job;

        public override bool isDone => job.done;
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly string url;
        private readonly WWWForm form;
        private WebRequestJob job;

        private UnityWebRequest(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            job = WebRequestJob.Start(url, form, false);
            return new UnityWebRequestAsyncOperation { job = job };
        }

        private bool done => job != null && job.done;

        public bool isNetworkError => done && job.networkError;
        public bool isHttpError => done && !job.networkError && job.responseCode >= 400;
        public DownloadHandler downloadHandler => new DownloadHandler(job);

        public void Dispose() { }
    }
}
