// Stand-in for the game's server: the data file (data.json) that every new player, mall and collection starts from.
using Newtonsoft.Json;
using Ralleno.Entities;
using Ralleno.Entities.User;
using Game = Ralleno.Entities.Game;
using Store = Ralleno.Entities.Store;
using User = Ralleno.Entities.User.User;

namespace GameServer
{
    public class Data
    {
        /// <summary>The game config answered by GET game.</summary>
        public Game Game { get; set; }
        /// <summary>What a new player starts with: the user (stats, avatar, wardrobe, stockroom, owned collections) and each floor's store.</summary>
        public NewPlayer NewPlayer { get; set; }
        public List<Mall> Malls { get; set; }
        /// <summary>Each mall's store, by mall id.</summary>
        public Dictionary<long, Store> MallStores { get; set; }
        public List<Collection> Collections { get; set; }
        /// <summary>A Facebook player's friends at the start: neighbours, Facebook friends and requests.</summary>
        public List<Friend> Friends { get; set; }
        public List<CatalogPatch> CatalogPatches { get; set; }
        public MysteryBoxRules MysteryBox { get; set; }
        public Rules Rules { get; set; }

        public static Data Load(string path)
        {
            return JsonConvert.DeserializeObject<Data>(File.ReadAllText(path), Server.Json);
        }

        /// <summary>A deep copy, so a player's state never shares objects with the data file.</summary>
        public static T Copy<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, Server.Json), Server.Json);
        }
    }

    public class NewPlayer
    {
        public User User { get; set; }
        public Dictionary<int, Store> Floors { get; set; }
    }

    /// <summary>SQL lines that move the catalogue to Version.</summary>
    public class CatalogPatch
    {
        public long Version { get; set; }
        public List<string> Sql { get; set; }
    }

    public class MysteryBoxRules
    {
        public int Boxes { get; set; }
        public int Price { get; set; }
        public List<int> Coins { get; set; }
        public List<int> Credits { get; set; }
        /// <summary>Goods one of which a StockroomItem box holds.</summary>
        public List<long> StockroomItems { get; set; }
        /// <summary>Collections whose items a CollectionItem box holds (one drawn each round).</summary>
        public List<int> CollectionIds { get; set; }
    }

    public class Rules
    {
        /// <summary>Share of an item's coin price paid back when furniture is sold.</summary>
        public float SellShare { get; set; }
        /// <summary>Credits per ordered item for an instant delivery (VIP players pay nothing).</summary>
        public int InstantDeliveryCredits { get; set; }
        /// <summary>Spins granted by the daily spin.</summary>
        public int DailySpins { get; set; }
        /// <summary>MobileTutorialStep of a player whose tutorial is finished.</summary>
        public int TutorialDone { get; set; }
    }
}
