/*
 * A tappable collection tile that either opens the order view for an unlocked collection or runs a
 * purchase flow for a locked one. A click on a locked tile opens a confirm modal, and
 * OnPurchaseConfirm checks VIP status, credits or coins by collection type and level. It then
 * posts a purchase request through CollectionController. On success the user's balances are
 * refreshed from the returned stats, the catalog entry is marked ForceUnlock, the lock overlay is
 * hidden and the order view opens with the bought collection. The tile reads and writes shared
 * singletons: Controller, UserController and the manager instances.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Managers;

namespace Ralleno.Scenes.Collections
{
    public class Element : MonoBehaviour
    {
        public delegate void OnCollectionChangeDelegate(Ralleno.Entities.Collection collection);
        /// <summary>
        /// Raised by the Collection setter, and only when the assigned value differs from the
        /// stored one.
        /// </summary>
        public event OnCollectionChangeDelegate OnCollectionChange;

        private Ralleno.Entities.Collection _collection;

        public Text Title;
        public GameObject LockBlock;
        public GameObject Avatar;

        public Ralleno.Entities.Collection Collection
        {
            get
            {
                return _collection;
            }
            set
            {
                if (_collection == value)
                {
                    return;
                }

                _collection = value;

                if (OnCollectionChange != null) 
                {
                    OnCollectionChange(_collection);
                }
            }
        }

        void Start()
        {
            OnCollectionChange += CollectionChangeHandler;
        }

        /// <summary>
        /// The listener is added on enable and removed on disable, so disabling and re-enabling the
        /// tile does not stack duplicate click handlers.
        /// </summary>
        void OnEnable()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        void CollectionChangeHandler(Ralleno.Entities.Collection collection)
        {
        }

        /// <summary>
        /// Collection must be assigned before the first click. ForceUnlock decides the path: true
        /// opens the order view with this collection, while false asks for purchase confirmation
        /// with OnPurchaseConfirm as the confirm callback.
        /// </summary>
        void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            if (true == Collection.ForceUnlock)
            {
                Controller.Instance.ShowOrder();

                // The `as` cast yields null when the Order object lacks the component, and the
                // assignment is then skipped.
                var order = Controller.Instance.Order.GetComponent(typeof(Order)) as Order;

                if (order != null)
                {
                    order.Collection = Collection;
                }
            }
            else
            {
                ModalWindowManager.Instance.Open("Buy Collection?", string.Format("Are you sure you want to buy '{0}' collection?", Collection.Name), "Buy", OnPurchaseConfirm, null);
            }
        }

        /// <summary>
        /// Type is compared with lowercased enum names, such as "vip" or "premium"; any other value
        /// is treated as a regular collection. A regular collection below RequiredLevel is paid in
        /// credits and otherwise in coins. For example, at level 3 with RequiredLevel 5 credits are
        /// checked, and at level 5 coins are. Each failed check opens a modal and returns before
        /// any request is sent.
        /// </summary>
        void OnPurchaseConfirm()
        { 
            if (Collection.Type == CollectionSceneCategory.Vip.ToString().ToLower())
            {
                if (!UserController.Instance.User.IsVip)
                {
                    ModalWindowManager.Instance.OpenInfo("This is for VIP Club Members only. Join our VIP Club for access to special events and items!", null);
                    return;
                }
                
                // int.Parse throws a FormatException if the cost string is not a whole number.
                if (UserController.Instance.Credits < int.Parse(Collection.CostInCredits))
                {
                    ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                    return;
                }
            }
            else if (Collection.Type == CollectionSceneCategory.Premium.ToString().ToLower())
            {
                if (UserController.Instance.Credits < int.Parse(Collection.CostInCredits))
                {
                    ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                    return;
                }
            }
            else
            {
                if (UserController.Instance.Level < Collection.RequiredLevel)
                {
                    if (UserController.Instance.Credits < int.Parse(Collection.CostInCredits))
                    {
                        ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                        return;
                    }
                }
                else
                {
                    if (UserController.Instance.Coins < int.Parse(Collection.CostInCoins))
                    {
                        ModalWindowManager.Instance.OpenNotEnough(GameResourceType.coins);
                        return;
                    }
                }
            }

            SoundManager.Instance.PlaySingle(SoundManager.Instance.OrderItemSound);

            var parameters = new System.Collections.Generic.Dictionary<string, string>();

            // The user id, collection id and token travel as URL parameters, while the form holds
            // only one empty field.
            parameters.Add("userId", Auth.UserId.ToString());
            parameters.Add("collectionId", Collection.Id.ToString());
            parameters.Add("apiToken", Auth.AccessToken);

            string url = UrlManager.BuildApiUrl(UrlManager.CollectionPurchase, parameters);

            WWWForm form = new WWWForm();

            form.AddField(string.Empty, string.Empty);
            
            // Turned off again in both OnPostSuccess and OnPostError.
            TransitionManager.Instance.LoadingAnimation = true;

            CollectionController.Instance.Post(url, form, Collection, OnPostSuccess, OnPostError);
        }

        /// <summary>
        /// If the purchased id is not found in the catalog, the method returns with the lock still
        /// shown. Null stats skip the balance update but still unlock the collection. Setting
        /// ForceUnlock on the catalog entry makes later clicks go straight to the order view.
        /// </summary>
        void OnPostSuccess(Ralleno.Entities.User.Stats stats, Ralleno.Entities.Collection collection)
        {
            TransitionManager.Instance.LoadingAnimation = false;

            var originCollection = Controller.Instance.Catalog.FirstOrDefault(x => x.Id == collection.Id);

            if (originCollection == null)
            {
                return;
            }

            if (stats != null)
            {
                UserController.Instance.Credits = stats.credit;
                UserController.Instance.Coins = stats.coins;
                UserController.Instance.Experience = stats.experience;

                UserController.Instance.User.Stats.regularUnlocks = stats.regularUnlocks;
                UserController.Instance.User.Stats.premiumUnlocks = stats.premiumUnlocks;
                UserController.Instance.User.Stats.specialUnlocks = stats.specialUnlocks;
            }

            originCollection.ForceUnlock = true;

            LockBlock.SetActive(false);

            Controller.Instance.ShowOrder();

            var order = Controller.Instance.Order.GetComponent(typeof(Order)) as Order;

            if (order != null)
            {
                order.Collection = collection;
            }
        }

        /// <summary>
        /// On error only the loading animation stops and the message is logged; the lock and
        /// balances stay unchanged.
        /// </summary>
        void OnPostError(Ralleno.Entities.Error error)
        {
            TransitionManager.Instance.LoadingAnimation = false;

            Debug.Log(error.Message);
        }
    }
} // namespace
