// Stand-in for the map tile servers (OpenStreetMap, Wikimedia, HERE, Thunderforest, HGM, TUCBS, Google): every
// outside host that no other stand-in answers, reached through the engine stand-in's routing. Any GET answers
// the blank 256x256 PNG beside this file; a map renderer is not rebuilt.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    public static class TileServers
    {
        public static void Map(IEndpointRouteBuilder app, string blankTileFile)
        {
            byte[] blankTile = File.ReadAllBytes(blankTileFile);
            // A host name holds a dot, which keeps the local /api and /wfs paths out.
            app.MapGet("/{host:regex(\\.)}/{**path}", () => Results.Bytes(blankTile, "image/png"));
        }
    }
}
