/*
 * Hair purchase panel. Setting Item raises OnItemChange, which rebuilds one HairVersion tile per
 * version, marks owned ones and selects version 1. ActiveVersion updates the preview avatar,
 * border highlights, price and buy button for the chosen tile. OnBuy checks the chosen version's
 * cost against the user's balance and posts the purchase. On success it applies the returned stats
 * and reloads the wardrobe before closing; on error it only restores the UI. ActivedVersion must
 * be set before OnBuy runs.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities.Catalog;
using Ralleno.Entities.User;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Malls
{
    public class Order : MonoBehaviour
    {
        public delegate void OnItemChangeDelegate(Item item);
        public event OnItemChangeDelegate OnItemChange;

        private Item _item;
        public Item Item
        {
            get { return _item; }
            set {
                // Reassigning the same item skips the rebuild; OnOpen calls the handler directly
                // to force one.
                if (_item == value)
                    return;
                
                _item = value;
                if (OnItemChange != null) OnItemChange(_item);
            }
        }

        public HairVersion ActivedVersion { get; set; }
        public bool Initiated;

        public Text Title;
        public Text HairName;
        public Text Price;
        public Image PriceIcon;
        public Button CloseButton;
        public Button BuyButton;
        public GameObject VersionsContent;
        public GameObject BlockRaycast;

        void Awake()
        {
            // Subscribed once here, so every change to Item rebuilds the version list.
            OnItemChange += ItemChangeHandler;
        }

        void OnEnable()
        {
            CloseButton.onClick.AddListener(OnClose);
        }

        void OnDisable()
        {
            CloseButton.onClick.RemoveListener(OnClose);
        }

        public void OnOpen()
        {
            BlockRaycast.SetActive(true);
            gameObject.SetActive(true);
            // Rebuilds even when Item is unchanged, so ownership marks reflect the current
            // wardrobe.
            ItemChangeHandler(Item);
        }

        void OnClose()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            BlockRaycast.SetActive(false);
            MWStoreUI.Instance.OnHairOrderClose();
        }

        public void OnBuy()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.OrderItemSound);
            var credit = 0;
            var coins = 0;
            // Costs come from the version info whose number matches the selected tile. Dollar
            // costs are checked against coins and Credit costs against credits; other types leave
            // both at zero.
            foreach (KeyValuePair<string, HairVersionInfo> versions in Item.HairVersionInfo)
            {
                HairVersionInfo hairVersion = versions.Value;
                if (ActivedVersion.Version != hairVersion.Version)
                    continue;

                if (hairVersion.Type == "Dollar")
                {
                    coins = hairVersion.Cost;
                }
                else if (hairVersion.Type == "Credit")
                {
                    credit = hairVersion.Cost;
                }
            }
            // A zero cost skips the check. Example: a Credit version costing 50 with 30 credits
            // opens the not-enough dialog and sends nothing.
            if (credit != 0 && UserController.Instance.Credits < credit)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                return;
            }
            if (coins != 0 && UserController.Instance.Coins < coins)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.coins);
                return;
            }
            // Stays disabled while the request runs; OnGetClosetSuccess or OnBuyHairError turns it
            // back on.
            BuyButton.interactable = false;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("userId", Auth.UserId.ToString());
            parameters.Add("apiToken", Auth.AccessToken);

            string url = UrlManager.BuildApiUrl(UrlManager.UserBuyHair, parameters);
            WWWForm data = new WWWForm();
            data.AddField("itemId", Item.Id.ToString());
            data.AddField("version", ActivedVersion.Version);

            TransitionManager.Instance.LoadingAnimation = true;

            UserController.Instance.BuyHair(url, data, OnBuyHairSuccess, OnBuyHairError);
        }

        private void OnBuyHairSuccess(Stats stats)
        {
            // A null stats result leaves local balances as they are; the wardrobe is reloaded
            // either way.
            if (stats != null)
            {
                UserController.Instance.Credits = stats.credit;
                UserController.Instance.Coins = stats.coins;
                UserController.Instance.Experience = stats.experience;
            }
            UserController.Instance.GetUserWithWardrobe(OnGetClosetSuccess);
        }

        private void OnBuyHairError(Entities.Error error)
        {
            Debug.Log(error.Message);
            // Restores interaction but leaves the panel open.
            BlockRaycast.SetActive(false);
            TransitionManager.Instance.LoadingAnimation = false;
            BuyButton.interactable = true;
        }

        private void OnGetClosetSuccess()
        {
            TransitionManager.Instance.LoadingAnimation = false;
            BlockRaycast.SetActive(false);
            // The panel closes only after the wardrobe reload has completed.
            MWStoreUI.Instance.OnHairOrderClose();
            BuyButton.interactable = true;
        }

        void ItemChangeHandler(Item item)
        {
            Title.text = item.Name;

            foreach (Transform child in VersionsContent.transform)
            {
                // Destroy is deferred to the end of the frame, so the old tiles still count as
                // children while the new ones are added.
                Destroy(child.gameObject);
            }

            foreach (KeyValuePair<string, HairVersionInfo> versions in item.HairVersionInfo)
            {
                HairVersionInfo hairVersion = versions.Value;
                // A free version counts as owned; otherwise ownership comes from the versions
                // listed under this item's id in the wardrobe makeup data.
                var own = hairVersion.Cost == 0;

                if (UserController.Instance.User.Wardrobe.Makeup.ItemMakeup.ContainsKey(item.Id.ToString()))
                {
                    var idMakeups = UserController.Instance.User.Wardrobe.Makeup.ItemMakeup[item.Id.ToString()]
                        .ToList();
                    if (idMakeups.Contains(hairVersion.Version))
                    {
                        own = true;
                    }
                }
                
                var versionObject = Instantiate(Resources.Load("Prefabs/Malls/HairVersion")) as GameObject;

                // A failed prefab load or a missing HairVersion component skips that version.
                if (versionObject == null)
                    continue;
                var hairVersionComponent = versionObject.GetComponent(typeof(HairVersion)) as HairVersion;

                if (hairVersionComponent == null)
                    continue;

                // Filled in before the tile's Start runs, which reads Own and the preview fields.
                hairVersionComponent.PreviewColorHex = hairVersion.Hex;
                hairVersionComponent.PreviewLink = hairVersion.Url;
                hairVersionComponent.Own = own;
                hairVersionComponent.Version = hairVersion.Version;
                hairVersionComponent.Name = hairVersion.Name;
                hairVersionComponent.Price = hairVersion.Cost;
                hairVersionComponent.Currency = hairVersion.Type;

                // Version 1 is preselected; if no version has number 1, nothing is selected until
                // ActiveVersion is called.
                if (hairVersion.Version == 1)
                {
                    ActiveVersion(hairVersionComponent);
                }

                versionObject.transform.SetParent(VersionsContent.transform);
                // Resets any scale picked up when reparenting into the layout.
                versionObject.transform.localScale = Vector3.one;
            }
        }

        private static void LoadHairPreview(Item item, int version)
        {
            // Dresses the temporary preview avatar in the item at the given version, writing that
            // version under the two fixed makeup keys before applying the item.
            AvatarDressingController avatar = AvatarHairPreview.Instance.GetTemporaryAvatar();

            avatar.PlayerInfoAddMakeUp(item.Id.ToString(), version);
            avatar.AVATAR_MAKEUP["104"] = version;
            avatar.AVATAR_MAKEUP["105"] = version;
            avatar.ApplyItem(item);

        }



        public void ActiveVersion(HairVersion hairVersion)
        {
            LoadHairPreview(Item, hairVersion.Version);

            // Resets every tile's border, including old tiles still waiting to be destroyed,
            // before the chosen one turns green.
            foreach (Transform child in VersionsContent.transform)
            {
                child.gameObject.GetComponent<HairVersion>().BorderImage.color = Color.white;
            }
            
            HairName.text = hairVersion.Name;
            ActivedVersion = hairVersion;
            Price.text = MWFormatting.PriceFormat(hairVersion.Price);
            hairVersion.BorderImage.color = SpriteHelper.ColorGreen;
            
            // update the buy button
            Text buyButtonText = BuyButton.GetComponentInChildren<Text>();
            if (hairVersion.Own)
            {
                // An owned version can't be bought again, so its button is disabled.
                BuyButton.interactable = false;
                if (buyButtonText != null)
                {
                    buyButtonText.color = Color.white;
                }
            }
            else
            {
                BuyButton.interactable = true;
                // Red text marks a price the user can't afford; the button stays clickable and
                // OnBuy shows the not-enough dialog. An unknown currency leaves the icon and text
                // color unchanged.
                switch (hairVersion.Currency)
                {
                    case "Dollar":
                        if (hairVersion.Price != 0 && UserController.Instance.Coins < hairVersion.Price)
                        {
                            if (buyButtonText != null)
                            {
                                buyButtonText.color = SpriteHelper.ColorRed;
                            }
                        }
                        else if(buyButtonText != null)
                        {
                            buyButtonText.color = Color.white;
                        }
                        PriceIcon.sprite = Resources.Load<Sprite>("Sprites/UI/Common/Icons/CoinPlane");
                        break;
                    case "Credit":
                        if (hairVersion.Price != 0 && UserController.Instance.Credits < hairVersion.Price)
                        {
                            if (buyButtonText != null)
                            {
                                buyButtonText.color = SpriteHelper.ColorRed;
                            }
                        }
                        else if(buyButtonText != null)
                        {
                            buyButtonText.color = Color.white;
                        }
                        PriceIcon.sprite = Resources.Load<Sprite>("Sprites/UI/Common/Icons/CreditPlane");
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
