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
