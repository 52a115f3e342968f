// Stand-in for the damage-photo host (uyts.yts.gov.tr) that XImporter downloads the damage forms' photos from,
// reached through the engine stand-in's routing of outside hosts: yigm/DownloadYigmTespitDosya.do?id=<n> answers
// the file <n>.jpg of the folder the servers are given (--photos), 404 when there is no such file.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    public static class DamagePhotoHost
    {
        public const string Host = "uyts.yts.gov.tr";

        public static void Map(IEndpointRouteBuilder app, string photosFolder)
        {
            app.MapGet("/" + Host + "/yigm/DownloadYigmTespitDosya.do", (HttpContext context) =>
            {
                string id = context.Request.Query["id"].ToString();
                string file = photosFolder == null || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : Path.Combine(photosFolder, id + ".jpg");
                return file != null && File.Exists(file) ? Results.Bytes(File.ReadAllBytes(file), "image/jpeg") : Results.NotFound();
            });
        }
    }
}
