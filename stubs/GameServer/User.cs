// Stand-in for the game's server: sign-in, the game config, and the player's own endpoints (user, user/*).
using System.Globalization;
using Ralleno.Entities;

namespace GameServer
{
    public static class UserApi
    {
        /// <summary>Body parts (hair, eyes, nose, mouth, skin) every player may wear without owning them.</summary>
        static readonly int[] BodyCategories = { 601, 602, 603, 604, 605, 606 };

        /// <summary>The answer of every request that changes stats: the player's whole stats.</summary>
        public static object Changed(Player player) { return new { changeItems = player.Stats }; }

        public static void Map(Server server)
        {
            var data = server.Data;
            var game = data.Game;
            var transactions = new HashSet<string>();

            server.Route("POST", "guest/register", false, r =>
            {
                var guest = server.Players.CreateGuest();
                return new { email = guest.Email, password = guest.Password };
            });

            server.Route("POST", "guest/login", false, r =>
            {
                var guest = server.Players.FindGuest(r.FOr("email", null));
                if (guest == null || guest.Password != r.FOr("password", null)) throw new GameError(401, 401, "Wrong email or password");
                guest.User.Info.last_play_date = server.Now.ToString("yyyy-MM-dd HH:mm:ss");
                guest.User.Info.times_played++;
                return new { userId = guest.Id, token = guest.Token };
            });

            server.Route("GET", "game", false, r => game);
            server.Route("GET", "user", true, r => r.Player.User);

            server.Route("POST", "user/avatar", true, r =>
            {
                var p = r.Player;
                var avatar = p.User.Avatar;
                if (r.Form.ContainsKey("makeupAsset"))
                {
                    var asset = r.F("makeupAsset");
                    var version = r.FInt("makeupVersion");
                    if (version != 1)
                    {
                        var owned = p.User.Wardrobe.Makeup.Makeup.GetValueOrDefault(asset);
                        var key = version.ToString(CultureInfo.InvariantCulture);
                        if (owned == null || owned.GetValueOrDefault(key) <= 0) throw GameError.Bad("You don't own this makeup");
                        if (--owned[key] <= 0) owned.Remove(key);
                    }
                    SetVersion(avatar, asset, version);
                    return Changed(p);
                }

                var items = r.F("items").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
                var hairVersion = r.FInt("hairVersion");
                foreach (var item in items.Select(server.Catalogue.Get))
                {
                    var body = BodyCategories.Contains(item.Category);
                    if (!body && !p.User.Wardrobe.Closet.Contains(item.Id)) throw GameError.Bad("You don't own item " + item.Id);
                    if (item.Category == 601 && !OwnsHairVersion(p, item, hairVersion)) throw GameError.Bad("You don't own this hair colour");
                }
                avatar.Items = items;
                SetVersion(avatar, r.F("eyeballAsset"), r.FInt("eyeballVersion"));
                SetVersion(avatar, r.F("hairAsset"), hairVersion);
                SetVersion(avatar, "105", hairVersion);
                SetVersion(avatar, "109", hairVersion);
                return Changed(p);
            });

            server.Route("POST", "user/coin-balance", true, r =>
            {
                var stats = r.Player.Stats;
                stats.coins += stats.coinBalance;
                stats.coinBalance = 0;
                return Changed(r.Player);
            });

            server.Route("POST", "user/daily-spins", true, r =>
            {
                var p = r.Player;
                if (p.LastDailySpin == server.Now.Date) throw GameError.Bad("Today's spin is already collected");
                p.LastDailySpin = server.Now.Date;
                p.Stats.spins += data.Rules.DailySpins;
                return Changed(p);
            });

            server.Route("POST", "user/tutorial", true, r =>
            {
                r.Player.Stats.MobileTutorialStep = data.Rules.TutorialDone;
                r.Player.Stats.tutorialStep = data.Rules.TutorialDone;
                return Changed(r.Player);
            });

            server.Route("POST", "user/buy-hair", true, r =>
            {
                var p = r.Player;
                var item = server.Catalogue.Get(r.FLong("itemId"));
                var version = r.FInt("version");
                var info = item.HairVersionInfo.Values.FirstOrDefault(v => v.Version == version) ?? throw GameError.Bad("No such hair colour");
                if (OwnsHairVersion(p, item, version)) throw GameError.Bad("You already own this item.", -15);
                if (info.Type == "Credit") p.Pay(info.Cost, 0);
                else p.Pay(0, info.Cost);
                var key = item.Id.ToString(CultureInfo.InvariantCulture);
                p.User.Wardrobe.Makeup.ItemMakeup[key] = p.User.Wardrobe.Makeup.ItemMakeup.GetValueOrDefault(key, new int[0]).Append(version).ToArray();
                return Changed(p);
            });

            // A makeup look (makeupAsset "101" mouth or "110" eyes, makeupVersion = catalogue index + 1): one more use,
            // paid in credits (MC_<asset>) or else coins (MD_<asset>).
            server.Route("POST", "user/buy-makeup", true, r =>
            {
                var p = r.Player;
                var asset = r.F("makeupAsset");
                var version = r.FInt("makeupVersion");
                string Price(string key) { var list = game.Makeup.GetValueOrDefault(key + "_" + asset); return list != null && version >= 2 && version <= list.Count ? list[version - 1] : ""; }
                if (Price("NAME") == "") throw GameError.Bad("No such makeup");
                if (Price("MC") != "") p.Pay(int.Parse(Price("MC")), 0);
                else p.Pay(0, int.Parse(Price("MD") == "" ? "0" : Price("MD")));
                var owned = p.User.Wardrobe.Makeup.Makeup;
                if (!owned.ContainsKey(asset)) owned[asset] = new Dictionary<string, int>();
                var key = version.ToString(CultureInfo.InvariantCulture);
                owned[asset][key] = owned[asset].GetValueOrDefault(key) + 1;
                return Changed(p);
            });

            server.Route("POST", "user/buy-spins", true, r => BuyWithCredits(r, game, "spins", (s, n) => s.spins += n));
            server.Route("POST", "user/buy-tokens", true, r => BuyWithCredits(r, game, "tokens", (s, n) => s.tokens += n));

            server.Route("POST", "user/purchase", true, r =>
            {
                var p = r.Player;
                var productId = r.Q("productId");
                var package = new[] { "credit", "coins" }.SelectMany(t => game.CurrencyPackages.GetValueOrDefault(t) ?? new List<InGameCurrency>())
                    .FirstOrDefault(c => c.Product == productId) ?? throw GameError.Bad("No such product: " + productId);
                var transaction = server.VerifyReceipt(r.FOr("receipt", ""), r.FOr("transactionId", ""));
                if (transaction == null) throw GameError.Bad("Receipt refused");
                if (!transactions.Add(transaction)) throw GameError.Bad("Receipt already used");
                if (package.Type == "credit") p.Stats.credit += package.Amount + package.Bonus;
                else p.Stats.coins += package.Amount + package.Bonus;
                foreach (var id in PddGroup(p, package.Pdd).ToList()) p.Give(server.Catalogue.Get(id));
                return Changed(p);
            });

            server.Route("POST", "user/deliveries", true, r =>
            {
                var p = r.Player;
                var due = p.Stockroom.Deliveries.Where(d => DateTime.Parse(d.Time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) <= server.Now).ToList();
                foreach (var delivery in due)
                {
                    Player.Add(p.Stockroom.Inventory, delivery.ItemId, delivery.Quantity);
                    p.Stockroom.Deliveries.Remove(delivery);
                }
                return Changed(p);
            });
        }

        static void SetVersion(Ralleno.Entities.User.Avatar avatar, string piece, long version)
        {
            avatar.Makeup[piece] = new Dictionary<string, long> { { "version", version } };
        }

        static bool OwnsHairVersion(Player p, Ralleno.Entities.Catalog.Item hair, int version)
        {
            var info = hair.HairVersionInfo.Values.FirstOrDefault(v => v.Version == version);
            var owned = p.User.Wardrobe.Makeup.ItemMakeup.GetValueOrDefault(hair.Id.ToString(CultureInfo.InvariantCulture));
            return (info != null && info.Cost == 0) || (owned != null && owned.Contains(version)) || (info == null && hair.HairVersionInfo.Count == 0);
        }

        /// <summary>Spins or tokens: the package of that amount, paid in credits.</summary>
        static object BuyWithCredits(Request r, Ralleno.Entities.Game game, string type, Action<Ralleno.Entities.User.Stats, int> add)
        {
            var amount = r.FInt(type);
            var package = (game.CurrencyPackages.GetValueOrDefault(type) ?? new List<InGameCurrency>())
                .FirstOrDefault(c => c.Amount == amount && c.Price > 0) ?? throw GameError.Bad("No " + type + " package of " + amount);
            r.Player.Pay((int)Math.Ceiling(package.Price), 0);
            add(r.Player.Stats, package.Amount + package.Bonus);
            return Changed(r.Player);
        }

        /// <summary>The bonus items of a package's Pdd group ("OnePdd", "TwoPdd", "FourPdd").</summary>
        static IEnumerable<long> PddGroup(Player p, string group)
        {
            var pdd = p.User.Pdd;
            if (pdd == null || string.IsNullOrEmpty(group)) return Enumerable.Empty<long>();
            return group.ToLowerInvariant() switch
            {
                "onepdd" => pdd.OnePdd, "twopdd" => pdd.TwoPdd, "fourpdd" => pdd.FourPdd, _ => Enumerable.Empty<long>(),
            };
        }
    }
}
