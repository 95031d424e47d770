// Stand-in for the game's server: friends and neighbours, visits to a neighbour, and free gifts.
using System.Globalization;
using Ralleno.Common.Enums;

namespace GameServer
{
    public static class SocialApi
    {
        /// <summary>A player the given one may visit: a known player or one of their friends (created on first visit).</summary>
        public static Player Neighbour(Server server, Player player, long id)
        {
            var known = server.Players.Find(id);
            if (known != null) return known;
            if (player.Friends.Any(f => f.Id == id)) return server.Players.CreateFacebook(id);
            throw GameError.NotFound("No such player: " + id);
        }

        public static void Map(Server server)
        {
            server.Route("GET", "friends", true, r => new { data = r.Player.Friends });
            server.Route("GET", "neighbor", true, r => Neighbour(server, r.Player, r.QLong("neighborId")).User);

            server.Route("POST", "user/action-relations", true, r =>
            {
                var friendId = r.QLong("friendId");
                var friend = r.Player.Friends.FirstOrDefault(f => f.Id == friendId) ?? throw GameError.NotFound("No such friend: " + friendId);
                var action = r.F("action");
                var expected = action == "delete" ? NeighborsSceneActionButtonType.Neighbor : NeighborsSceneActionButtonType.Request;
                if (friend.Type != expected || action is not ("accept" or "decline" or "delete")) throw GameError.Bad("Can't " + action + " " + friendId);
                if (action == "accept") friend.Type = NeighborsSceneActionButtonType.Neighbor;
                else r.Player.Friends.Remove(friend);
                return new { };
            });

            server.Route("POST", "user/free-gift", true, r =>
            {
                var p = r.Player;
                var giftId = r.QLong("giftId");
                if (!server.Data.Game.CurrentGifts.Contains(giftId)) throw GameError.Bad("Not one of today's gifts: " + giftId);
                var gift = server.Catalogue.Get(giftId);
                if (p.GiftsDay != server.Now.Date)
                {
                    p.GiftsDay = server.Now.Date;
                    p.User.UsersReceivedFreeGiftsToday.Clear();
                }
                foreach (var invitee in r.FOr("invitees", "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()))
                {
                    if (!long.TryParse(invitee, NumberStyles.None, CultureInfo.InvariantCulture, out var id)) throw GameError.Bad("Not a player id: " + invitee);
                    if (p.User.UsersReceivedFreeGiftsToday.Contains(invitee)) continue;
                    p.User.UsersReceivedFreeGiftsToday.Add(invitee);
                    Player.AddOnce(p.User.UsersReceivedFreeGifts, id);
                    server.Players.Find(id)?.Give(gift);
                }
                return new { };
            });
        }
    }
}
