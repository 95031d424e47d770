// Stand-in for the game's server: the item catalogue, read from the game's catalogue.db with the data file's patches applied.
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Ralleno.Entities.Catalog;

namespace GameServer
{
    public sealed class Catalogue : IDisposable
    {
        public const string DatabaseSetting = "GAME_CATALOGUE_DB";

        readonly SqliteConnection _db = new SqliteConnection("Data Source=:memory:");
        readonly Dictionary<long, Item> _items = new();
        readonly bool _found;

        /// <summary>GAME_CATALOGUE_DB, else StreamingAssets/catalogue.db (or catalogue.db) beside the server's assembly.</summary>
        public static string FindDatabase(string dir)
        {
            var setting = Environment.GetEnvironmentVariable(DatabaseSetting);
            if (!string.IsNullOrEmpty(setting)) return setting;
            var streaming = Path.Combine(dir, "StreamingAssets", "catalogue.db");
            return File.Exists(streaming) ? streaming : Path.Combine(dir, "catalogue.db");
        }

        /// <summary>Copies the database into memory and applies the patches newer than its version, so prices match a patched client.</summary>
        public Catalogue(string path, IEnumerable<CatalogPatch> patches)
        {
            _db.Open();
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("Catalogue not found: " + path + " (every item will be unknown)");
                return;
            }
            using (var file = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly }.ToString()))
            {
                file.Open();
                file.BackupDatabase(_db);
            }
            _found = true;
            foreach (var patch in patches.Where(p => p.Version > Version).OrderBy(p => p.Version))
                foreach (var sql in patch.Sql) Execute(sql);
        }

        public long Version { get { return Convert.ToInt64(Scalar("SELECT id FROM mobiledb_version LIMIT 1") ?? 0L); } }

        /// <summary>The item (with its assets and hair versions), or null when the catalogue has no such id.</summary>
        public Item Find(long id)
        {
            if (!_found) return null;
            if (_items.TryGetValue(id, out var cached)) return cached;
            Item item = null;
            using (var reader = Query("SELECT * FROM mobiledb_item WHERE id = $id", id))
                if (reader.Read()) item = Pack(reader);
            if (item == null) return null;
            using (var reader = Query("SELECT * FROM mobiledb_item_asset WHERE itemId = $id", id))
                while (reader.Read())
                    item.Assets.Add(new Asset
                    {
                        ItemId = id, Id = Int(reader, "assetId"), DisplayType = reader["displayType"] as string,
                        PieceId = Int(reader, "pieceId"), Version = Int(reader, "version"),
                    });
            using (var reader = Query("SELECT info FROM mobiledb_hair_item WHERE id = $id", id))
                if (reader.Read() && reader["info"] is string info)
                    item.HairVersionInfo = JsonConvert.DeserializeObject<Dictionary<string, HairVersionInfo>>(info);
            return _items[id] = item;
        }

        /// <summary>The item, or a 400 error naming the unknown id.</summary>
        public Item Get(long id)
        {
            return Find(id) ?? throw GameError.Bad("No such item: " + id);
        }

        static Item Pack(SqliteDataReader r)
        {
            return new Item
            {
                Id = Convert.ToInt64(r["id"]), Name = r["name"] as string, Type = Int(r, "type"), Status = Int(r, "status"),
                Category = Int(r, "category"), CostInCredits = Int(r, "costInCredits"), CostInCoins = Int(r, "costInCoins"),
                RequiredLevel = Int(r, "requiredLevel"), Markup = Convert.ToSingle(Value(r, "markup") ?? 0f),
                IsPurchasable = Int(r, "isPurchasable") == 1, IsVip = Int(r, "isVip") == 1,
            };
        }

        static object Value(SqliteDataReader r, string column)
        {
            for (var i = 0; i < r.FieldCount; i++)
                if (string.Equals(r.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                    return r.IsDBNull(i) ? null : r.GetValue(i);
            return null;
        }

        static int Int(SqliteDataReader r, string column) { return Convert.ToInt32(Value(r, column) ?? 0); }

        SqliteDataReader Query(string sql, long id)
        {
            var command = _db.CreateCommand();
            command.CommandText = sql;
            command.Parameters.AddWithValue("$id", id);
            return command.ExecuteReader();
        }

        object Scalar(string sql)
        {
            try
            {
                using var command = _db.CreateCommand();
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
            catch (SqliteException) { return null; }
        }

        void Execute(string sql)
        {
            using var command = _db.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        public void Dispose() { _db.Dispose(); }
    }
}
