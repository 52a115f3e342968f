// Stand-in for the hosts the program talks to: one ASP.NET Core app on a 127.0.0.1 port that serves
// the data-server replacement (/api/...), the licence-server stand-in (/api/license/...) and the
// feature-service stand-in (/wfs), and the stand-ins for the outside hosts under each host's name
// (/nominatim.openstreetmap.org/..., /uyts.yts.gov.tr/..., any other host: the tile servers). Tests start it
// in-process on a free port with ServerApp.Start("http://127.0.0.1:0").
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public sealed class ServerApp : IAsyncDisposable, IDisposable
    {
        private readonly WebApplication app;
        private bool stopped;
        private bool ownsFilesFolder;

        /// <summary>The address the app listens on, e.g. http://127.0.0.1:5080 (the real port when 0 was asked).</summary>
        public string Url { get; }

        /// <summary>The data server's store: users and sessions, presentations, groups, media boxes, files.</summary>
        public DataStore Store { get; }

        private ServerApp(WebApplication app, string url, DataStore store)
        {
            this.app = app;
            Url = url;
            Store = store;
        }

        /// <summary>
        /// Starts the servers on url (host 127.0.0.1; port 0 picks a free one). Uploaded files go to
        /// filesFolder (a new temporary folder, deleted on stop, when null); the feature service reads the KML/GML files
        /// of featureFolder (the shipped FeatureService/Data when null); the damage-photo host answers the
        /// &lt;id&gt;.jpg files of photosFolder (none when null).
        /// </summary>
        public static ServerApp Start(string url, string filesFolder = null, string featureFolder = null, string photosFolder = null)
        {
            var uri = new Uri(url);
            if (uri.Host != "127.0.0.1" || uri.Scheme != "http")
            {
                throw new ArgumentException("The servers bind to http://127.0.0.1 only: " + url);
            }

            bool ownsFilesFolder = filesFolder == null;
            filesFolder ??= Path.Combine(Path.GetTempPath(), "metropolis-dataserver-" + Guid.NewGuid().ToString("N"));
            featureFolder ??= Path.Combine(AppContext.BaseDirectory, "FeatureService", "Data");
            var store = new DataStore(filesFolder);

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ContentRootPath = AppContext.BaseDirectory,
                Args = Array.Empty<string>()
            });
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(options =>
            {
                options.Listen(IPAddress.Loopback, uri.Port);
                options.Limits.MaxRequestBodySize = DataStore.MaxRequestLength;
            });
            builder.Services.Configure<FormOptions>(options => options.MultipartBodyLengthLimit = DataStore.MaxRequestLength);

            var app = builder.Build();
            DataServerEndpoints.Map(app, store);
            LicenseServerEndpoints.Map(app);
            FeatureService.Map(app, featureFolder);
            PlaceSearch.Map(app, Path.Combine(AppContext.BaseDirectory, "PlaceSearch", "places.json"));
            DamagePhotoHost.Map(app, photosFolder);
            TileServers.Map(app, Path.Combine(AppContext.BaseDirectory, "TileServers", "blank.png"));

            app.StartAsync().GetAwaiter().GetResult();
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new ServerApp(app, address.TrimEnd('/'), store) { ownsFilesFolder = ownsFilesFolder };
        }

        /// <summary>Blocks until the process is asked to stop (Ctrl+C, SIGTERM).</summary>
        public void WaitForShutdown()
        {
            app.Lifetime.ApplicationStopping.WaitHandle.WaitOne();
        }

        public void Stop()
        {
            DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Stop();
        }

        public async ValueTask DisposeAsync()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            await app.StopAsync();
            await app.DisposeAsync();
            if (ownsFilesFolder && Directory.Exists(Store.FilesFolder))
            {
                Directory.Delete(Store.FilesFolder, true);
            }
        }
    }
}
