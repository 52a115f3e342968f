// Stand-in for the program's licence server (InitConfig.LicenseWAN). It answers the connection test
// and the version check (no update), and refuses every login with Result = NoLicense (3), sent
// explicitly since an unset Result reads as Success. It never hands out a session or a data server.
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    public static class LicenseServerEndpoints
    {
        /// <summary>LicenseServer.LoginResult.NoLicense.</summary>
        public const int NoLicense = 3;

        public static void Map(IEndpointRouteBuilder app)
        {
            app.MapPost("/api/license/test", (HttpContext context) => Write(context, 200, "{}"));
            // VersionComparisonResult.NoUpdates = 0
            app.MapPost("/api/license/version", (HttpContext context) => Write(context, 200, "{\"Result\":0,\"NotesTr\":\"\",\"NotesEn\":\"\"}"));
            app.MapPost("/api/license/login", (HttpContext context) => Write(context, 200,
                "{\"Result\":" + NoLicense + ",\"TeamID\":-1,\"DataServer\":\"\",\"DataServerLocal\":\"\",\"user_id\":0,\"session_token\":\"\",\"user_token\":\"\",\"expiration_date\":\"\"}"));
            // Without a licence there is no data server and no user information.
            app.MapPost("/api/license/dataserver", (HttpContext context) => Write(context, 403, "{}"));
            app.MapPost("/api/license/userinfo", (HttpContext context) => Write(context, 403, "{}"));
        }

        private static Task Write(HttpContext context, int status, string json)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(json);
        }
    }
}
