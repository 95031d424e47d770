// Stand-in for the game's server: the mystery box (rounds of boxes, guesses) and the wheel.
using Newtonsoft.Json;
using Ralleno.Entities;
using Ralleno.Entities.Wheel;

namespace GameServer
{
    public static class GamesApi
    {
        public static void Map(Server server)
        {
            var data = server.Data;

            // The round's boxes not yet found; a new round is drawn when none are left.
            server.Route("GET", "user/mystery-box", true, r => new { avatar = r.Player.User.Avatar, boxes = Round(server, r.Player) });

            // A guess: pays, reveals the round's next box (answered first, Found; a collection box names the one item
            // won), applies its prize, answers the rest.
            server.Route("POST", "user/mystery-box", true, r =>
            {
                var p = r.Player;
                var round = Round(server, p);
                p.Pay(data.MysteryBox.Price, 0);
                var prize = round[0];
                round.RemoveAt(0);
                prize.Found = true;
                switch (prize.Type)
                {
                    case "MallDollars": p.Stats.coins += int.Parse(prize.Value); break;
                    case "MallCredits": p.Stats.credit += int.Parse(prize.Value); break;
                    case "StockroomItem":
                        foreach (var id in JsonConvert.DeserializeObject<List<long>>(prize.Value)) Player.Add(p.Stockroom.Inventory, id, 1);
                        break;
                    case "CollectionItem":
                        var items = JsonConvert.DeserializeObject<List<long>>(prize.Value);
                        var won = items.FirstOrDefault(id => !p.User.Wardrobe.Closet.Contains(id), items[0]);
                        Player.AddOnce(p.User.Wardrobe.Closet, won);
                        prize.Value = JsonConvert.SerializeObject(new[] { won });
                        round.Clear(); // the game starts a new round after a collection item
                        break;
                }
                return new { boxes = round.Prepend(prize).ToList(), changeItems = p.Stats };
            });

            server.Route("POST", "user/spin-wheel", true, r =>
            {
                var p = r.Player;
                if (p.Stats.spins <= 0) throw GameError.Bad("Not enough spins");
                p.Stats.spins--;
                var sectors = data.Game.Wheel.Data;
                var choice = server.Random.Next(sectors.Count);
                var cell = sectors[choice];
                long.TryParse(cell.Value, out var value);
                var reward = new Reward { Choice = choice + 1, Type = cell.Reward, Item = value };
                switch (cell.Reward)
                {
                    case "MallCredits": p.Stats.credit += (int)value; break;
                    case "MallDollars": p.Stats.coins += value; break;
                    case "FreeSpin": p.Stats.spins += (int)value; break;
                    case "Mojo": reward.Mojo = value; break;
                    case "Stockroom": Player.Add(p.Stockroom.Inventory, value, 1); break;
                    case "PremiumGift" or "MysteryGift" or "Collection": p.Give(server.Catalogue.Get(value)); break;
                }
                return new { reward, changeItems = p.Stats };
            });
        }

        /// <summary>The player's round, drawn when empty: one box of a collection's items, one stockroom good, the rest
        /// mall dollars or credits, shuffled.</summary>
        static List<MysteryBox> Round(Server server, Player p)
        {
            if (p.MysteryBoxes.Count > 0) return p.MysteryBoxes;
            var rules = server.Data.MysteryBox;
            var random = server.Random;
            T Pick<T>(List<T> list) => list[random.Next(list.Count)];

            var collectionId = Pick(rules.CollectionIds);
            var collection = server.Data.Collections.First(c => c.Id == collectionId);
            var collectionItems = collection.Avatar.Items.Where(id => server.Catalogue.Find(id)?.Type == 5).DefaultIfEmpty(collection.Avatar.Items[0]);
            var boxes = new List<MysteryBox>
            {
                new() { Type = "CollectionItem", Value = JsonConvert.SerializeObject(collectionItems) },
                new() { Type = "StockroomItem", Value = JsonConvert.SerializeObject(new[] { Pick(rules.StockroomItems) }) },
            };
            while (boxes.Count < rules.Boxes)
                boxes.Add(random.Next(2) == 0
                    ? new MysteryBox { Type = "MallDollars", Value = Pick(rules.Coins).ToString() }
                    : new MysteryBox { Type = "MallCredits", Value = Pick(rules.Credits).ToString() });
            p.MysteryBoxes = boxes.OrderBy(_ => random.Next()).ToList();
            return p.MysteryBoxes;
        }
    }
}
