// Stand-in for Xamarin.Essentials Launcher and Share (the phone's browser and share sheet): each request is recorded where a run can read it, and printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        private static readonly List<string> opened = new List<string>();

        // The uris opened so far, in order.
        public static IReadOnlyList<string> Opened
        {
            get { lock (opened) return opened.ToArray(); }
        }

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            lock (opened)
                opened.Add(uri.OriginalString);
            Console.WriteLine($"launcher: {uri.OriginalString}");
            return Task.CompletedTask;
        }

        // Host hook: forget what was opened.
        public static void Reset()
        {
            lock (opened)
                opened.Clear();
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public string Uri { get; set; }
        public string Subject { get; set; }
    }

    public static class Share
    {
        private static readonly List<ShareTextRequest> requests = new List<ShareTextRequest>();

        // The share requests so far, in order.
        public static IReadOnlyList<ShareTextRequest> Requests
        {
            get { lock (requests) return requests.ToArray(); }
        }

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (requests)
                requests.Add(request);
            Console.WriteLine($"share: {request.Title} {request.Uri}");
            return Task.CompletedTask;
        }

        // Host hook: forget what was shared.
        public static void Reset()
        {
            lock (requests)
                requests.Clear();
        }
    }
}
