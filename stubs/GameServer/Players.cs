// Stand-in for the game's server: the players kept in memory, each started from the data file's new player.
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Entities.User;
using Store = Ralleno.Entities.Store;
using User = Ralleno.Entities.User.User;

namespace GameServer
{
    public class Player
    {
        /// <summary>What GET user answers: info, stats, avatar, wardrobe, stockroom, owned collections.</summary>
        public User User { get; set; }
        /// <summary>The player's store, by floor (1 = ground floor).</summary>
        public Dictionary<int, Store> Floors { get; set; }
        public List<Friend> Friends { get; set; } = new();
        public bool IsGuest { get; set; }
        public string Token { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        /// <summary>The mystery box round: its boxes in the order a guess reveals them.</summary>
        public List<MysteryBox> MysteryBoxes { get; set; } = new();
        public DateTime? LastDailySpin { get; set; }
        /// <summary>The day UsersReceivedFreeGiftsToday belongs to.</summary>
        public DateTime GiftsDay { get; set; }
        public int NextIdentifier { get; set; } = 1;

        public long Id { get { return User.Info.user_id; } }
        [Newtonsoft.Json.JsonIgnore] public Stats Stats { get { return User.Stats; } }
        [Newtonsoft.Json.JsonIgnore] public Stockroom Stockroom { get { return User.Stockroom; } }

        /// <summary>Level = how many LevelsTable thresholds the experience has reached (at least 1).</summary>
        public int Level(Ralleno.Entities.Game game)
        {
            return Math.Max(1, game.LevelsTable.Count(threshold => Stats.experience >= threshold));
        }

        public void Pay(int credits, long coins)
        {
            if (credits > Stats.credit) throw GameError.Bad("Not enough Mall Credits", -7);
            if (coins > Stats.coins) throw GameError.Bad("Not enough Mall Dollars", -5);
            Stats.credit -= credits;
            Stats.coins -= coins;
        }

        /// <summary>The catalogue price, as the game shows it: credits when the item costs only credits or is above the
        /// player's level, coins otherwise.</summary>
        public void PayFor(Item item, Ralleno.Entities.Game game)
        {
            if (item.IsVip && !User.IsVip) throw GameError.Bad("This item is for VIP Club Members only");
            var inCredits = (item.CostInCredits != 0 && item.CostInCoins == 0) || Level(game) < item.RequiredLevel;
            if (inCredits) Pay(item.CostInCredits, 0);
            else Pay(0, item.CostInCoins);
        }

        /// <summary>Puts an item where its type belongs: goods in the inventory, furniture in storage, decorations
        /// (floor, wallpaper, counter, register) among the decorations, anything else in the closet.</summary>
        public void Give(Item item, int quantity = 1)
        {
            if (item.Type == 2) Add(Stockroom.Inventory, item.Id, quantity);
            else if (item.Type == 3 && StoreApi.IsDecoration(item)) AddOnce(Stockroom.Decorations, item.Id);
            else if (item.Type == 3) Add(Stockroom.Storage, item.Id, quantity);
            else AddOnce(User.Wardrobe.Closet, item.Id);
            if (item.Type == 3) AddOnce(User.OwnedStoreItems, item.Id);
        }

        public static void Add(Dictionary<long, int> counts, long id, int quantity)
        {
            counts[id] = counts.GetValueOrDefault(id) + quantity;
            if (counts[id] <= 0) counts.Remove(id);
        }

        public static void AddOnce<T>(List<T> list, T value)
        {
            if (!list.Contains(value)) list.Add(value);
        }

        public Store Floor(int floorId)
        {
            return Floors.TryGetValue(floorId, out var store) ? store : throw GameError.NotFound("No such floor: " + floorId);
        }
    }

    public class Players
    {
        /// <summary>Guest ids start here, apart from Facebook ids.</summary>
        const long FirstGuestId = 9000001;
        readonly Server _server;
        readonly Dictionary<long, Player> _players = new();
        readonly Dictionary<string, Player> _guests = new();

        readonly string _stateFile;

        public Players(Server server, string stateFile)
        {
            _server = server;
            _stateFile = stateFile;
            if (_stateFile == null || !File.Exists(_stateFile)) return;
            foreach (var player in Newtonsoft.Json.JsonConvert.DeserializeObject<List<Player>>(File.ReadAllText(_stateFile), Server.Json))
            {
                _players[player.Id] = player;
                if (player.IsGuest) _guests[player.Email] = player;
            }
        }

        /// <summary>Writes the players to the state file, when there is one.</summary>
        public void Save()
        {
            if (_stateFile != null) File.WriteAllText(_stateFile, Newtonsoft.Json.JsonConvert.SerializeObject(_players.Values.ToList(), Server.Json));
        }

        public IReadOnlyDictionary<long, Player> All { get { return _players; } }
        public Player this[long id] { get { return _players[id]; } }
        public Player Find(long id) { return _players.GetValueOrDefault(id); }

        public Player CreateGuest()
        {
            var id = FirstGuestId + _guests.Count;
            var player = Create(id, "Guest " + (_guests.Count + 1), true);
            player.Email = "guest" + id + "@mobileguest.invalid";
            player.Password = Guid.NewGuid().ToString("N");
            player.Token = "mobileguest-" + Guid.NewGuid().ToString("N");
            player.User.Info.email = player.Email;
            player.User.Info.user_type_id = 2;
            _guests[player.Email] = player;
            return player;
        }

        public Player FindGuest(string email) { return _guests.GetValueOrDefault(email ?? ""); }

        /// <summary>A Facebook player, starting with the data file's friends (named from that list when it has them).</summary>
        public Player CreateFacebook(long id)
        {
            var name = _server.Data.Friends.FirstOrDefault(f => f.Id == id)?.Name ?? "Player " + id;
            var player = Create(id, name, false);
            player.User.Info.user_type_id = 1;
            player.Friends = Data.Copy(_server.Data.Friends.Where(f => f.Id != id).ToList());
            return player;
        }

        Player Create(long id, string name, bool guest)
        {
            var template = _server.Data.NewPlayer;
            var now = _server.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var user = Data.Copy(template.User);
            user.Info = new Info { user_id = id, user_name = name, status = 1, create_date = now, mod_date = now, last_play_date = now };
            var player = new Player { User = user, Floors = Data.Copy(template.Floors), IsGuest = guest, GiftsDay = _server.Now.Date };
            user.Floors = player.Floors.Count;
            player.NextIdentifier = 1 + player.Floors.Values.SelectMany(s => s.Identifiers.Keys).Select(int.Parse).DefaultIfEmpty(0).Max();
            return _players[id] = player;
        }
    }
}
