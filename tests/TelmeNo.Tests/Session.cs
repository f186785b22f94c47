using System.Net;
using Microsoft.AspNetCore.Builder;
using TelmeNo.Api;
using TelmeNo.Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelmeNo.Tests
{
    /// <summary>The API stand-in, in-process on a free loopback port, with the proxy pointed at it.</summary>
    public sealed class ApiServer : IDisposable
    {
        readonly WebApplication app;

        public ApiServer()
        {
            app = ApiStandIn.Create(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().Wait();
            HttpClient.DefaultProxy = new WebProxy(app.Urls.First());
        }

        public void Dispose() => app.StopAsync().Wait();
    }

    /// <summary>Sends the requests whose path holds one of the parts to a closed port, as a dropped
    /// network would, and the rest through the proxy that was set before.</summary>
    public sealed class Dropping : IWebProxy
    {
        readonly IWebProxy through = HttpClient.DefaultProxy;
        readonly string[] parts;

        public Dropping(params string[] parts) => this.parts = parts;

        public ICredentials Credentials { get; set; }

        public Uri GetProxy(Uri destination) => parts.Any(destination.AbsolutePath.Contains) ? new Uri("http://127.0.0.1:1") : through.GetProxy(destination);

        public bool IsBypassed(Uri host) => false;

        /// <summary>Does what the action does while these requests are dropped.</summary>
        public void While(Action action)
        {
            HttpClient.DefaultProxy = this;
            try
            {
                action();
            }
            finally
            {
                HttpClient.DefaultProxy = through;
            }
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<ApiServer>
    {
    }

    /// <summary>One run of the app on the phone stand-in, on a data folder of its own.</summary>
    public sealed class Session : IDisposable
    {
        public readonly string Folder;
        public readonly Phone.Phone Phone;
        public readonly string Start;

        public Session(bool offline = false, string folder = null)
        {
            Folder = folder ?? Directory.CreateTempSubdirectory("telmeno").FullName;
            Environment.SetEnvironmentVariable("TELMENO_DATA", Folder);
            Phone = new Phone.Phone(TextWriter.Null, offline);
            Start = Phone.Start();
        }

        /// <summary>Types the commands one after another; gives what the last one showed.</summary>
        public string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = Phone.Do(command);
            return screen;
        }

        public void Dispose() => Phone.Dispose();
    }
}
