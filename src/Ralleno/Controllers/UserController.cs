/*
 * Keeps the logged-in player's record and sends each request that changes it. GetUser fetches the
 * record and replaces User whole; the resource properties then read and write its Stats, and each
 * write first raises OnResourceValueChanged. Most purchase and collect requests go through
 * PostForStats, which hands the caller the response's changeItems and leaves applying them to the
 * caller; SaveAvatar and SendFreeGift instead chain a second GetUser. The resource properties and
 * Level read User, so GetUser must have finished first.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Entities.User;
using Ralleno.Entities.Wheel;
using Ralleno.Events;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Avatar = Ralleno.Entities.User.Avatar;

namespace Ralleno.Controllers
{
    /// <summary>
    /// Persistent holder of the logged-in player: the user loaded from the server, the resources (setting one fires
    /// OnResourceValueChanged with the new value and the difference), and every request that changes the player.
    /// </summary>
    public class UserController : MonoBehaviour
    {
        public static UserController Instance { get; private set; }

        /// <summary>
        /// Listeners get the resource type, the new value and the signed difference; one event
        /// serves every resource, so a listener filters by type.
        /// </summary>
        public ResourceChange OnResourceValueChanged = new ResourceChange();

        public User User { get; private set; }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        //---- Resources

        public int Credits
        {
            get { return User.Stats.credit; }
            // Change runs before the store, so a listener reading Credits while handling the event
            // still sees the old value; setting the same value raises nothing.
            set { Change(GameResourceType.credit, User.Stats.credit, value); User.Stats.credit = value; }
        }

        public long Coins
        {
            get { return User.Stats.coins; }
            set { Change(GameResourceType.coins, User.Stats.coins, value); User.Stats.coins = value; }
        }

        public int CoinBalance
        {
            get { return User.Stats.coinBalance; }
            set { Change(GameResourceType.coinBalance, User.Stats.coinBalance, value); User.Stats.coinBalance = value; }
        }

        public int Spins
        {
            get { return User.Stats.spins; }
            set { Change(GameResourceType.spins, User.Stats.spins, value); User.Stats.spins = value; }
        }

        public int Tokens
        {
            get { return User.Stats.tokens; }
            set { Change(GameResourceType.tokens, User.Stats.tokens, value); User.Stats.tokens = value; }
        }

        public int Experience
        {
            get { return User.Stats.experience; }
            set { Change(GameResourceType.experience, User.Stats.experience, value); User.Stats.experience = value; }
        }

        /// <summary>
        /// The number of levels of the game's table whose experience the player has reached.
        /// </summary>
        public int Level
        {
            // Counts the table's entries at or below the player's experience, with a floor of 1.
            // With a table of 0, 100, 250 and 120 experience, two entries qualify and the level is
            // 2; an empty table, or experience below every entry, gives 1.
            get { return Mathf.Max(1, GameController.Instance.Game.LevelsTable.Count(experience => experience <= User.Stats.experience)); }
        }

        /// <summary>
        /// True while the player is in the first-run tutorial.
        /// </summary>
        public bool Tutorial
        {
            // Step 0 means the tutorial has not begun and LastStep means it is done, so only steps
            // 1 to 31 count.
            get { return TutorialManager.Step >= 1 && TutorialManager.Step < TutorialManager.LastStep; }
        }

        /// <summary>
        /// Credits going from 100 to 80 raises (credit, 80, -20); the int resources widen to long
        /// on the way in.
        /// </summary>
        private void Change(GameResourceType type, long oldValue, long newValue)
        {
            if (oldValue != newValue)
            {
                OnResourceValueChanged.Invoke(type, newValue, newValue - oldValue);
            }
        }

        /// <summary>
        /// The bonus item ids of a package's PDD group (OnePdd, TwoPdd, FourPdd or Unowned).
        /// </summary>
        public List<long> GetPddGroup(string pdd)
        {
            // An unknown group name gets a new empty list on each call, so items added to it are
            // kept nowhere.
            switch (pdd)
            {
                case "OnePdd": return User.Pdd.OnePdd;
                case "TwoPdd": return User.Pdd.TwoPdd;
                case "FourPdd": return User.Pdd.FourPdd;
                case "Unowned": return User.Pdd.Unowned;
                default: return new List<long>();
            }
        }

        //---- Requests

        public void Register(string url, WWWForm form, UnityAction<string, string> onSuccess, UnityAction<Error> onError)
        {
            Post(url, form, body =>
            {
                // The response carries the new account's email and password, which are passed on
                // to the caller.
                var credentials = JsonConvert.DeserializeObject<Credentials>(body);
                onSuccess(credentials.email, credentials.password);
            }, onError);
        }

        public void Login(string url, WWWForm form, UnityAction<long, string> onSuccess, UnityAction<Error> onError)
        {
            Post(url, form, body =>
            {
                // The response's userId and token go to the caller unchanged.
                var session = JsonConvert.DeserializeObject<Session>(body);
                onSuccess(session.userId, session.token);
            }, onError);
        }

        public void GetUser(UnityAction onSuccess)
        {
            // No error callback is passed: a failed load is only logged, User keeps its previous
            // value and onSuccess never runs.
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Get(ServerRequest.UserUrl(UrlManager.User)), body =>
            {
                User = JsonConvert.DeserializeObject<User>(body);
                if (onSuccess != null) onSuccess();
            }, null));
        }

        /// <summary>
        /// Sends the same request as GetUser; the wardrobe is whatever that response contains.
        /// </summary>
        public void GetUserWithWardrobe(UnityAction onSuccess)
        {
            GetUser(onSuccess);
        }

        public void GetUserWithStockroom(UnityAction onSuccess)
        {
            GetUser(onSuccess);
        }

        /// <summary>Posts the avatar, then reloads the user: the scenes dress from the saved avatar.</summary>
        public void SaveAvatar(WWWForm form, UnityAction onSuccess, UnityAction<Error> onError)
        {
            // onError covers only the avatar post; if the reload that follows fails, neither
            // callback runs.
            Post(ServerRequest.UserUrl(UrlManager.UserAvatar), form, body => GetUser(onSuccess), onError);
        }

        public void CollectCoinBalance(WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(ServerRequest.UserUrl(UrlManager.UserCoinBalance), form, onSuccess, onError);
        }

        public void CollectDailySpins(string url, WWWForm form, UnityAction onSuccess, UnityAction<Error> onError)
        {
            // The response body is ignored, so the caller gets no stats from this call.
            Post(url, form, body => onSuccess(), onError);
        }

        public void FinishTutorial(string url, WWWForm form, UnityAction onSuccess, UnityAction<Error> onError)
        {
            Post(url, form, body => onSuccess(), onError);
        }

        public void BuyHair(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, onSuccess, onError);
        }

        public void BuyMakeup(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, onSuccess, onError);
        }

        /// <summary>
        /// The item passed in is handed back with the stats, so the caller can tell which purchase
        /// the answer belongs to.
        /// </summary>
        public void BuyItem(string url, WWWForm form, Item item, UnityAction<Item, Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, stats => onSuccess(item, stats), onError);
        }

        public void BuySpins(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, onSuccess, onError);
        }

        public void BuyTokens(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, onSuccess, onError);
        }

        public void Purchase(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, onSuccess, onError);
        }

        public void ReceiveDeliveries(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            PostForStats(url, form, onSuccess, onError);
        }

        public void GetMysteryBox(string url, UnityAction<Avatar, List<MysteryBox>> onSuccess, UnityAction<Error> onError)
        {
            // A GET with no form, so the url must already carry any query values.
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Get(url), body =>
            {
                var round = JsonConvert.DeserializeObject<MysteryBoxRound>(body);
                onSuccess(round.avatar, round.boxes);
            }, onError));
        }

        public void GuessMysteryBox(string url, WWWForm form, UnityAction<List<MysteryBox>, Stats> onSuccess, UnityAction<Error> onError)
        {
            Post(url, form, body =>
            {
                var guess = JsonConvert.DeserializeObject<MysteryBoxRound>(body);
                // Parsed into the same shape as GetMysteryBox's answer; only boxes and changeItems
                // are read here.
                onSuccess(guess.boxes, guess.changeItems);
            }, onError);
        }

        public void SpinWheel(string url, WWWForm form, UnityAction<Reward, Stats> onSuccess, UnityAction<Error> onError)
        {
            Post(url, form, body =>
            {
                var spin = JsonConvert.DeserializeObject<WheelSpin>(body);
                onSuccess(spin.reward, spin.changeItems);
            }, onError);
        }

        /// <summary>Posts the gift, then reloads the user: its lists of friends gifted (today) include the new ones.</summary>
        public void SendFreeGift(string url, WWWForm form, UnityAction onSuccess, UnityAction<Error> onError)
        {
            // As with SaveAvatar, a failed reload after a successful gift reaches neither
            // callback.
            Post(url, form, body => GetUser(onSuccess), onError);
        }

        private void Post(string url, WWWForm form, UnityAction<string> onSuccess, UnityAction<Error> onError)
        {
            StartCoroutine(ServerRequest.Send(UnityWebRequest.Post(url, form), onSuccess, onError));
        }

        private void PostForStats(string url, WWWForm form, UnityAction<Stats> onSuccess, UnityAction<Error> onError)
        {
            // The body must hold a changeItems object; if parsing throws, ServerRequest catches it
            // and reports it through onError as code 400.
            Post(url, form, body => onSuccess(JsonConvert.DeserializeObject<ChangeResponse>(body).changeItems), onError);
        }

        /// <summary>
        /// Newtonsoft fills these reply classes by matching JSON keys to field names; a field with
        /// no matching key stays at its default.
        /// </summary>
        private class Credentials
        {
            public string email;
            public string password;
        }

        private class Session
        {
            public long userId;
            public string token;
        }

        private class ChangeResponse
        {
            public Stats changeItems;
        }

        private class MysteryBoxRound
        {
            public Avatar avatar;
            public List<MysteryBox> boxes;
            public Stats changeItems;
        }

        private class WheelSpin
        {
            public Reward reward;
            public Stats changeItems;
        }
    }
}
