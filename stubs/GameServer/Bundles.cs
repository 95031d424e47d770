// Stand-in for the game's server: downloads — catalogue patches, asset bundles (the engine stand-in's format) and CDN images.
using System.Text;

namespace GameServer
{
    public static class Bundles
    {
        /// <summary>Any CDN image: a blank 1x1 PNG.</summary>
        public static readonly Raw BlankPng = new Raw("image/png", Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));

        public static void Map(Server server)
        {
            // The SQL lines of the patches newer than the client's version, one statement a line; empty when up to date.
            server.Route("GET", "catalog", false, r =>
            {
                var version = r.QLong("version");
                return string.Join("\n", server.Data.CatalogPatches.Where(p => p.Version > version).OrderBy(p => p.Version)
                    .SelectMany(p => p.Sql).Where(line => line.Trim().Length > 0));
            });
        }

        /// <summary>bundles/&lt;platform&gt;/&lt;type&gt;/&lt;id&gt;: "AssetBundle", then the names of the assets it holds.</summary>
        public static Raw Bundle(Server server, string path)
        {
            var parts = path.Split('/');
            if (parts.Length != 3 || !long.TryParse(parts[2], out var id)) throw GameError.NotFound("No such bundle: " + path);
            IEnumerable<string> names;
            if (parts[1] == "mallpreview")
                names = server.Data.Malls.Where(m => m.id == id).Select(m => m.id.ToString());
            else
            {
                var assets = server.Catalogue.Find(id)?.Assets ?? new List<Ralleno.Entities.Catalog.Asset>();
                names = parts[1] switch
                {
                    "preview" => assets.Where(a => a.DisplayType == "ST").Select(a => a.Id.ToString()),
                    "item" => assets.Where(a => a.DisplayType == "AP").Select(a => a.Id.ToString()),
                    "store" => assets.Where(a => a.DisplayType == "SR")
                        .SelectMany(a => a.Version == 3 ? new[] { a.Id + "_0", a.Id + "_1" } : new[] { a.Id.ToString() }),
                    _ => Enumerable.Empty<string>(),
                };
            }
            var list = names.ToList();
            if (list.Count == 0) throw GameError.NotFound("No such bundle: " + path);
            return new Raw("application/octet-stream", Encoding.UTF8.GetBytes("AssetBundle\n" + string.Join("\n", list) + "\n"));
        }
    }
}
