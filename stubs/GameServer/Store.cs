// Stand-in for the game's server: stores (the player's floors, neighbours', malls'), furniture and goods, malls,
// collections and orders into the stockroom.
using System.Globalization;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Store = Ralleno.Entities.Store;

namespace GameServer
{
    public static class StoreApi
    {
        /// <summary>Floor, wallpaper, counter and register: applied to the store's customisation, not placed on the grid.</summary>
        public static bool IsDecoration(Item item) { return item.Category is 201 or 202 or 103 or 104; }

        public static void Map(Server server)
        {
            var data = server.Data;
            var catalogue = server.Catalogue;

            server.Route("GET", "malls", true, r => new { data = data.Malls });
            server.Route("GET", "collections", false, r => new { data = data.Collections });

            server.Route("GET", "store", true, r =>
            {
                var storeId = r.QLong("storeId");
                if (data.MallStores.TryGetValue(storeId, out var mall)) return mall;
                var owner = storeId == r.Player.Id ? r.Player : SocialApi.Neighbour(server, r.Player, storeId);
                var floor = owner.Floor((int)r.QLong("floorId"));
                floor.Owner = owner.User;
                return floor;
            });

            server.Route("POST", "store/buy-item", true, r =>
            {
                var p = r.Player;
                var item = catalogue.Get(r.QLong("itemId"));
                if (IsDecoration(item) && p.Stockroom.Decorations.Contains(item.Id)) throw GameError.Bad("You already own this item.", -15);
                p.PayFor(item, data.Game);
                p.Give(item);
                return UserApi.Changed(p);
            });

            server.Route("POST", "store/furniture", true, r =>
            {
                var p = r.Player;
                var store = p.Floor((int)r.QLong("floorId"));
                var item = catalogue.Get(r.FLong("itemId"));
                var action = r.F("action");
                if (action == "add" && IsDecoration(item))
                {
                    if (!p.Stockroom.Decorations.Contains(item.Id)) throw GameError.Bad("This item is not in your storage", -14);
                    Customise(store.Customization, item);
                    return new { identifier = 0 };
                }
                if (action == "add")
                {
                    if (p.Stockroom.Storage.GetValueOrDefault(item.Id) <= 0) throw GameError.Bad("This item is not in your storage", -14);
                    Player.Add(p.Stockroom.Storage, item.Id, -1);
                    var identifier = p.NextIdentifier++;
                    var key = identifier.ToString(CultureInfo.InvariantCulture);
                    store.Identifiers[key] = item.Id;
                    store.Positions[key] = new Position { GridX = r.FInt("gridX"), GridY = r.FInt("gridY") };
                    return new { identifier };
                }
                if (action == "move" && r.Form.ContainsKey("newIdentifier"))
                {
                    var from = Slot(store, r.F("identifier"), r.F("index"), item.Id);
                    var to = Shelf(store, r.F("newIdentifier"));
                    var newIndex = r.F("newIndex");
                    if (to.ContainsKey(newIndex)) throw GameError.Bad("That place on the shelf is taken");
                    from.Remove(r.F("index"));
                    to[newIndex] = item.Id;
                    return new { };
                }
                if (action == "move" && IsDecoration(item)) // the counter (and the register on it) moves along the wall
                {
                    store.Customization.CounterX = r.FInt("gridX");
                    return new { };
                }

                var shelf = r.F("identifier");
                if (store.Identifiers.GetValueOrDefault(shelf) != item.Id) throw GameError.Bad("No such furniture: " + shelf);
                if (action == "move")
                {
                    store.Positions[shelf] = new Position { GridX = r.FInt("gridX"), GridY = r.FInt("gridY") };
                    return new { };
                }
                if (action != "sell" && action != "remove") throw GameError.Bad("No such action: " + action);
                if (store.Goods.GetValueOrDefault(shelf)?.Count > 0) throw GameError.Bad("Take the goods off first");
                store.Identifiers.Remove(shelf);
                store.Positions.Remove(shelf);
                store.Goods.Remove(shelf);
                if (action == "remove")
                {
                    Player.Add(p.Stockroom.Storage, item.Id, 1);
                    return new { };
                }
                p.Stats.coins += (long)Math.Round(item.CostInCoins * data.Rules.SellShare);
                return UserApi.Changed(p);
            });

            server.Route("POST", "store/good-on-furniture", true, r =>
            {
                var p = r.Player;
                var store = p.Floor((int)r.QLong("floorId"));
                var itemId = r.FLong("itemId");
                var index = r.F("shelfIndex");
                var key = itemId.ToString(CultureInfo.InvariantCulture);
                var shelfId = r.Q("shelfIdentifier");
                if (r.F("method") == "delete")
                {
                    Slot(store, shelfId, index, itemId).Remove(index);
                    if (!store.Goods.Values.Any(g => g.ContainsValue(itemId)))
                    {
                        Player.Add(p.Stockroom.Inventory, itemId, store.Merchandise.GetValueOrDefault(key));
                        store.Merchandise.Remove(key);
                    }
                    return new { };
                }
                var quantity = p.Stockroom.Inventory.GetValueOrDefault(itemId);
                if (quantity <= 0) throw GameError.Bad("This item is not in your inventory", -14);
                var shelf = Shelf(store, shelfId);
                if (shelf.ContainsKey(index)) throw GameError.Bad("That place on the shelf is taken");
                shelf[index] = itemId;
                store.Merchandise[key] = store.Merchandise.GetValueOrDefault(key) + quantity;
                p.Stockroom.Inventory.Remove(itemId);
                return new { };
            });

            server.Route("POST", "store/restock-good-on-furniture", true, r =>
            {
                var p = r.Player;
                var store = p.Floor((int)r.QLong("floorId"));
                var itemId = r.QLong("itemId");
                var quantity = r.FInt("quantity");
                var key = itemId.ToString(CultureInfo.InvariantCulture);
                if (!store.Merchandise.ContainsKey(key)) throw GameError.Bad("This good is on no shelf");
                if (quantity <= 0 || p.Stockroom.Inventory.GetValueOrDefault(itemId) < quantity) throw GameError.Bad("Not that many in your inventory", -14);
                Player.Add(p.Stockroom.Inventory, itemId, -quantity);
                store.Merchandise[key] += quantity;
                return new { };
            });

            server.Route("POST", "collection/purchase", true, r =>
            {
                var p = r.Player;
                var collection = Collection(data, r.QLong("collectionId"));
                var key = collection.Id.ToString(CultureInfo.InvariantCulture);
                if (p.User.Collections.ContainsKey(key)) throw GameError.Bad("You already own this collection.", -15);
                var stats = p.Stats;
                var price = (credits: int.Parse(collection.CostInCredits ?? "0"), coins: long.Parse(collection.CostInCoins ?? "0"));
                switch (collection.Type)
                {
                    case "vip" when !p.User.IsVip: throw GameError.Bad("This is for VIP Club Members only");
                    case "vip" when stats.specialUnlocks > 0: stats.specialUnlocks--; break;
                    case "premium" when stats.premiumUnlocks > 0: stats.premiumUnlocks--; break;
                    case "regular" when stats.regularUnlocks > 0: stats.regularUnlocks--; break;
                    case "regular" when p.Level(data.Game) >= collection.RequiredLevel: p.Pay(0, price.coins); break;
                    default: p.Pay(price.credits, 0); break;
                }
                p.User.Collections[key] = 1;
                return UserApi.Changed(p);
            });

            server.Route("POST", "user/stockroom", true, r =>
            {
                var p = r.Player;
                var collection = Collection(data, r.FLong("collectionId"));
                if (!p.User.Collections.ContainsKey(collection.Id.ToString(CultureInfo.InvariantCulture))) throw GameError.Bad("You don't own this collection");
                var items = r.F("items").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).Select(catalogue.Get).ToList();
                if (items.Count == 0) throw GameError.Bad("No items");
                if (items.Any(i => !collection.Avatar.Items.Contains(i.Id) || i.Type == 4 || i.CostInCoins == 0)) throw GameError.Bad("That item can't be ordered from this collection");
                var quantity = r.FInt("quantity");
                var delivery = data.Game.DeliveryTimes.FirstOrDefault(d => d.Quantity == quantity) ?? throw GameError.Bad("No delivery of " + quantity);
                var instantly = r.FInt("instantly") == 1 || p.User.IsVip;
                var slots = p.Stats.deliverySlots - p.Stockroom.Deliveries.Count;
                if (!instantly && slots < items.Count) throw GameError.Bad("Not enough free delivery slots");

                var total = items.Aggregate(0f, (sum, i) => sum + i.CostInCoins);
                var credits = instantly && !p.User.IsVip ? items.Count * data.Rules.InstantDeliveryCredits : 0;
                p.Pay(credits, (long)Math.Round(total * delivery.Discount * quantity));
                var due = server.Now.AddSeconds(delivery.Time).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                foreach (var item in items)
                {
                    if (instantly) Player.Add(p.Stockroom.Inventory, item.Id, quantity);
                    else p.Stockroom.Deliveries.Add(new Delivery { ItemId = item.Id, Quantity = quantity, Time = due, Eta = delivery.Time });
                }
                return new { };
            });
        }

        static Collection Collection(Data data, long id)
        {
            return data.Collections.FirstOrDefault(c => c.Id == id) ?? throw GameError.NotFound("No such collection: " + id);
        }

        static void Customise(Customization customization, Item item)
        {
            switch (item.Category)
            {
                case 201: customization.Floor = item.Id; break;
                case 202: customization.Wallpaper = item.Id; break;
                case 103: customization.Counter = item.Id; break;
                default: customization.Register = item.Id; break;
            }
        }

        /// <summary>The goods of a shelf on the floor (slot "1", "2"… → item id).</summary>
        static Dictionary<string, long> Shelf(Store store, string identifier)
        {
            if (!store.Identifiers.ContainsKey(identifier)) throw GameError.Bad("No such furniture: " + identifier);
            if (!store.Goods.TryGetValue(identifier, out var goods)) store.Goods[identifier] = goods = new Dictionary<string, long>();
            return goods;
        }

        /// <summary>The shelf whose slot holds the item.</summary>
        static Dictionary<string, long> Slot(Store store, string identifier, string index, long itemId)
        {
            var shelf = Shelf(store, identifier);
            if (shelf.GetValueOrDefault(index) != itemId) throw GameError.Bad("Item " + itemId + " is not on that shelf");
            return shelf;
        }
    }
}
