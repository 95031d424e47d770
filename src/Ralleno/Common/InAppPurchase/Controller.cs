/*
 * Runs a single persistent shop popup that lists currency packages in four tabs and sends each
 * purchase down the right payment path. Open builds the rows from GameController's package lists,
 * adds a free ad-based row for spins and tokens, and fills each row through InitializeProduct; the
 * rows then call back into Buy. Credit and coin packages are real-money products registered with
 * Unity IAP in InitializePurchasing; they are granted after ProcessPurchase validates the receipt
 * and GiveProductToUser reports it to the server. Spins and tokens are bought with credits through
 * server calls. TransitionManager's BlockInput is raised while a request is pending and lowered by
 * each success, failure or early-exit path.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Ralleno.Common.InAppPurchase
{
    using UnityEngine.Purchasing;
    using UnityEngine.Purchasing.Security;


    /// <summary>
    /// Implements IStoreListener so that Unity IAP reports initialization and purchase results to
    /// the same instance that InitializePurchasing passes to UnityPurchasing.Initialize.
    /// </summary>
    public class Controller : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// BlockRaycast and PopUp are shown together by Open and hidden together by Close.
        /// </summary>
        public GameObject BlockRaycast;
        public GameObject PopUp;
        public GameObject TabBody;
        public GameObject Content;
        /// <summary>
        /// ActiveteTab shows each Tab…Shadow object for the inactive tabs and hides it for the
        /// active one.
        /// </summary>
        public GameObject TabCreditsShadow;
        public GameObject TabCoinsShadow;
        public GameObject TabSpinsShadow;
        public GameObject TabTokensShadow;
        public Button TabCreditsButton;
        public Button TabCoinsButton;
        public Button TabSpinsButton;
        public Button TabTokensButton;
        public Button CloseButton;

        /// <summary>
        /// The sprites below are loaded once in Start from Resources and reused for every row Open
        /// builds; they stay null until Start has run.
        /// </summary>
        private Sprite _creditsIcon;
        private Sprite _coinsIcon;
        private Sprite _spinsIcon;
        private Sprite _tokensIcon;
        private Sprite _bestDealIcon;
        private Sprite _bestValueIcon;

        private Sprite _activeTabBackground;
        private Sprite _inactiveTabBackground;

        private Sprite _oddRowBackground;
        private Sprite _evenRowBackground;

        /// <summary>
        /// Awake sets this to the first instance; Product rows reach the controller through it.
        /// </summary>
        public static Controller Instance { get; private set; }

        /// <summary>
        /// Remembers the tab last shown, so OnTabClick can ignore a repeated click and
        /// OnGetUserSuccess can rebuild the same tab.
        /// </summary>
        private GameResourceType _activeTab = GameResourceType.credit;

        /// <summary>
        /// These are static, so the store connection outlives this object; IsPurchasingInitialized
        /// needs both to be set.
        /// </summary>
        private static IStoreController _iStoreController; // The Unity Purchasing system.
        private static IExtensionProvider _iExtensionProvider; // The store-specific Purchasing subsystems.

        private void Awake()
        {
            // A second controller, such as one placed in a newly loaded scene, destroys itself so
            // the first stays the only instance.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            
            // Kept across scene loads; OnSceneLoaded then reattaches the canvas camera for each
            // new scene.
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            _creditsIcon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/CreditPlane");
            _coinsIcon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/CoinPlane");
            _spinsIcon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Spin");
            _tokensIcon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Token");
            _bestDealIcon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/BestDeal");
            _bestValueIcon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/BestValue");
            _activeTabBackground = Resources.Load<Sprite>("Sprites/UI/Common/Backgrounds/LightPinkPanel");
            _inactiveTabBackground = Resources.Load<Sprite>("Sprites/UI/Common/Backgrounds/BluePanel");
            _oddRowBackground = Resources.Load<Sprite>("Sprites/UI/Common/Backgrounds/PinkPanel");
            _evenRowBackground = Resources.Load<Sprite>("Sprites/UI/Common/Backgrounds/DarkPinkPanel");
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            
            // Listeners are added on every enable and cleared in OnDisable, so repeated enable and
            // disable cycles do not stack them.
            CloseButton.onClick.AddListener(OnClose);
            // Each tab passes its own resource type through an anonymous delegate, which is why
            // OnDisable clears these events with RemoveAllListeners instead of removing delegates
            // one by one.
            TabCreditsButton.onClick.AddListener(delegate { OnTabClick(GameResourceType.credit); });
            TabCoinsButton.onClick.AddListener(delegate { OnTabClick(GameResourceType.coins); });
            TabSpinsButton.onClick.AddListener(delegate { OnTabClick(GameResourceType.spins); });
            TabTokensButton.onClick.AddListener(delegate { OnTabClick(GameResourceType.tokens); });
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;

            CloseButton.onClick.RemoveAllListeners();
            TabCreditsButton.onClick.RemoveAllListeners();
            TabCoinsButton.onClick.RemoveAllListeners();
            TabSpinsButton.onClick.RemoveAllListeners();
            TabTokensButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Parameterless wrappers around Open, one per tab.
        /// </summary>
        public void OpenDirectlyCredits()
        {
            Open(GameResourceType.credit);
        }
        
        public void OpenDirectlyCoins()
        {
            Open(GameResourceType.coins);
        }

        public void OpenDirectlySpins()
        {
            Open(GameResourceType.spins);
        }

        public void OpenDirectlyTokens()
        {
            Open(GameResourceType.tokens);
        }

        public void Open(GameResourceType currency = GameResourceType.credit)
        {
            // Purchasing starts on the first open and completes asynchronously; until
            // OnInitialized arrives, BuyProduct logs that it is not initialized and releases the
            // input block.
            if (_iStoreController == null)
            {
                InitializePurchasing();
            }

            // Home camera zoom is turned off while the popup is shown; Close turns it back on.
            BlockSceneZoom(true);

            BlockRaycast.SetActive(true);
            PopUp.SetActive(true);

            // Set and display active Tab
            ActiveteTab(currency);

            // Get the packages for the given currency
            var packages = GameController.Instance.Game.CurrencyPackages[currency.ToString()].OrderByDescending(x => x.Amount).ToList();
            // Packages are sorted largest amount first, so row 0, which InitializeProduct marks as
            // best, is the largest package; the free offers are appended after sorting and so
            // always come last.
            if (currency == GameResourceType.spins)
            {
                // Free spin row: Price 0 makes Product.OnClick show an ad instead of buying, and
                // the Amount of 1 matches the single spin the ad callback grants.
                var package = new InGameCurrency
                {
                    Type = "spins",
                    Amount = 1,
                    Price = 0,
                    Currency = "FREE"
                };

                packages.Add(package);
            }

            if (currency == GameResourceType.tokens)
            {
                // Free token row; its Amount of 3 matches the three tokens Product grants when the
                // ad finishes.
                var package = new InGameCurrency
                {
                    Type = "tokens",
                    Amount = 3,
                    Price = 0,
                    Currency = "FREE"
                };

                packages.Add(package);
            }

            // Destroy possibly existing Product instances (GameObjects)
            foreach (Transform child in Content.transform)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old rows are still
                // children while the new ones are added.
                Destroy(child.gameObject);
            }

            // Product instances (GameObjects) have to be added dynamically because we have different packages for all currencies
            for (int i = 0; i < packages.Count; i++)
            {
                // A null result means the row could not be built, and it is skipped.
                var product = InitializeProduct(packages[i], i == 0);
                if (product == null) continue;
                product.transform.SetParent(Content.transform);
                product.transform.localScale = Vector3.one;

                var image = product.GetComponent<Image>();
                if (image == null) continue;
                // Backgrounds alternate by index: with four rows, i = 0 and 2 get the even sprite
                // and i = 1 and 3 get the odd one, so the top row always uses the even background.
                image.sprite = i % 2 == 0 ? _evenRowBackground : _oddRowBackground;
            }
        }

        /// <summary>
        /// Resets all four tabs to the inactive look with shadows shown, then gives only the
        /// selected tab the active sprite and hides its shadow; a missing Image component only
        /// skips the sprite change.
        /// </summary>
        private void ActiveteTab(GameResourceType type)
        {
            _activeTab = type;

            var tabCreditsImage = TabCreditsButton.GetComponent<Image>();
            var tabCoinsImage = TabCoinsButton.GetComponent<Image>();
            var tabSpinsImage = TabSpinsButton.GetComponent<Image>();
            var tabTokensImage = TabTokensButton.GetComponent<Image>();

            if (tabCreditsImage != null) tabCreditsImage.sprite = _inactiveTabBackground;
            if (tabCoinsImage != null) tabCoinsImage.sprite = _inactiveTabBackground;
            if (tabSpinsImage != null) tabSpinsImage.sprite = _inactiveTabBackground;
            if (tabTokensImage != null) tabTokensImage.sprite = _inactiveTabBackground;

            TabCreditsShadow.SetActive(true);
            TabCoinsShadow.SetActive(true);
            TabSpinsShadow.SetActive(true);
            TabTokensShadow.SetActive(true);

            switch (type)
            {
                case GameResourceType.credit:
                    if (tabCreditsImage != null) tabCreditsImage.sprite = _activeTabBackground;
                    TabCreditsShadow.SetActive(false);
                    break;

                case GameResourceType.coins:
                    if (tabCoinsImage != null) tabCoinsImage.sprite = _activeTabBackground;
                    TabCoinsShadow.SetActive(false);
                    break;

                case GameResourceType.spins:
                    if (tabSpinsImage != null) tabSpinsImage.sprite = _activeTabBackground;
                    TabSpinsShadow.SetActive(false);
                    break;

                case GameResourceType.tokens:
                    if (tabTokensImage != null) tabTokensImage.sprite = _activeTabBackground;
                    TabTokensShadow.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Instantiates one row from the Product prefab and fills it from the package. Returns null
        /// if the package, the prefab, the instance or its Product component is missing, or if a
        /// bonus item cannot be built; Open then skips that row.
        /// </summary>
        private GameObject InitializeProduct(InGameCurrency package, bool isBest)
        {
            if (package == null) return null;

            var prefab = Resources.Load("Prefabs/Common/InAppPurchase/Product");
            if (prefab == null) return null;

            var go = Instantiate(prefab) as GameObject;
            if (go == null) return null;

            var product = go.GetComponent<Product>();
            if (product == null) return null;

            product.Package = package;
            product.Amount.text = MWFormatting.ApplyDecimalFormatting(package.Amount);
            // A bonus of zero shows empty text; any other bonus shows its formatted value followed
            // by " Bonus".
            product.BonusCash.text = package.Bonus == 0
                ? string.Empty
                : MWFormatting.ApplyDecimalFormatting(package.Bonus) + " Bonus";

            product.BestSign.SetActive(isBest);

            // Credits and coins are sold for real money, so only the USD button is shown, labelled
            // with a dollar sign and the price.
            switch (package.ResourceType)
            {
                case GameResourceType.credit:
                case GameResourceType.coins:
                    // The best sign gets the deal icon for money packages and the value icon for
                    // credit-priced ones; it is only changed on the row where the sign was
                    // activated, which is row 0.
                    if (product.BestSign.activeInHierarchy)
                    {
                        product.BestSign.GetComponent<Image>().sprite = _bestDealIcon;
                    }

                    product.BuyButtonCredits.gameObject.SetActive(false);
                    product.BuyButtonUsd.gameObject.SetActive(true);
                    product.BuyButtonUsd.GetComponentInChildren<Text>().text = "$" + package.Price;
                    break;                    

                case GameResourceType.spins:
                case GameResourceType.tokens:
                    if (product.BestSign.activeInHierarchy)
                    {
                        product.BestSign.GetComponent<Image>().sprite = _bestValueIcon;
                    }

                    // Only display if an amount of credits is defined
                    if (package.Price > 0)
                    {
                        // Spins and tokens with a price are paid in credits. The price text turns
                        // red when the user has fewer credits than needed, for example a price of
                        // 50 with 30 credits; the button stays clickable, and Buy performs the
                        // real check.
                        product.BuyButtonCredits.gameObject.SetActive(true);
                        product.BuyButtonUsd.gameObject.SetActive(false);
                        product.BuyButtonCredits.GetComponentInChildren<Text>().text =
                            package.Price.ToString(CultureInfo.InvariantCulture);
                        product.BuyButtonCredits.GetComponentInChildren<Text>().color =
                            UserController.Instance.Credits < package.Price
                                ? SpriteHelper.ColorRed
                                : Color.white;
                    }
                    else // FREE offer
                    {
                        // A price of 0 reuses the USD button labelled FREE; Product.OnClick sends
                        // this case to an ad.
                        product.BuyButtonCredits.gameObject.SetActive(false);
                        product.BuyButtonUsd.gameObject.SetActive(true);
                        product.BuyButtonUsd.GetComponentInChildren<Text>().text = "FREE";
                    }

                    break;
            }

            switch (package.ResourceType)
            {
                case GameResourceType.credit:
                    product.Type.sprite = _creditsIcon;
                    break;

                case GameResourceType.coins:
                    product.Type.sprite = _coinsIcon;
                    break;

                case GameResourceType.tokens:
                    product.Type.sprite = _tokensIcon;
                    break;

                case GameResourceType.spins:
                    product.Type.sprite = _spinsIcon;
                    break;
            }

            // A non-null Pdd means bonus items are attached. The ids come from
            // UserController.GetPddGroup, and one BonusItem prefab instance is added per id, each
            // given its ItemId.
            if (package.Pdd != null)
            {
                product.BonusItemsContainer.SetActive(true);

                // Destroy possibly existing BonusItem instances (GameObjects)
                foreach (Transform child in product.BonusItems.transform)
                {
                    Destroy(child.gameObject);
                }

                // Bonus Items have to be added dynamically, because it's based on the bonus items that are retrieved dynamically
                var ids = UserController.Instance.GetPddGroup(package.Pdd);
                foreach (var id in ids)
                {
                    var bonusItemPrefab = Resources.Load("Prefabs/Common/InAppPurchase/BonusItem");
                    if (bonusItemPrefab == null) return null;

                    var bonusItemObject = Instantiate(bonusItemPrefab) as GameObject;
                    if (bonusItemObject == null) return null;

                    var item = bonusItemObject.GetComponent<BonusItem>();
                    if (item == null) return null;

                    item.ItemId = id;
                    bonusItemObject.transform.SetParent(product.BonusItems.transform);
                    bonusItemObject.transform.localScale = Vector3.one;
                }
            }
            else
            {
                product.BonusItemsContainer.SetActive(false);
            }

            return go;
        }

        /// <summary>
        /// Hides what Open showed and turns camera zoom back on; the built rows and the active tab
        /// are kept until the next Open.
        /// </summary>
        public void Close()
        {
            BlockSceneZoom(false);

            BlockRaycast.SetActive(false);

            PopUp.SetActive(false);
        }

        private void OnClose()
        {
            Close();
        }

        /// <summary>
        /// Clicking another tab rebuilds the whole list through Open; clicking the current tab
        /// again does nothing.
        /// </summary>
        private void OnTabClick(GameResourceType type)
        {
            // Nothing has to happen if the user clicks on the already selected tab again
            if (_activeTab == type)
            {
                return;
            }

            Open(type);
        }

        private void BlockSceneZoom(bool yes)
        {
            // Only the home scene's camera drag is affected; where there is no instance, this
            // returns.
            if (MWHomeCameraDrag.Instance == null) return;

            MWHomeCameraDrag.Instance.AllowZoom = !yes;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The controller survives scene changes, so its canvas must be pointed at the new
            // scene's camera, found by the object name CAMERA_MAIN.
            gameObject.GetComponent<Canvas>().worldCamera = GameObject.Find("CAMERA_MAIN").GetComponent<Camera>();
        }

        #region InAppPurchase Implementation

        /// <summary>
        /// Registers every credit and coin package as a consumable product, using its Product
        /// string as the id. Spins and tokens are not registered because they are paid in credits
        /// on the server. Does nothing once the store controller and extensions are set.
        /// </summary>
        public void InitializePurchasing()
        {
            if (IsPurchasingInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            var resourceTypes = new[] {GameResourceType.credit, GameResourceType.coins};
            foreach (var resourceType in resourceTypes)
            {
                var packages = GameController.Instance.Game.CurrencyPackages[resourceType.ToString()];

                foreach (var package in packages)
                {
                    builder.AddProduct(package.Product, ProductType.Consumable);
                }
            }

            // Results arrive asynchronously in OnInitialized or OnInitializeFailed on this
            // listener.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            _iStoreController = controller;

            _iExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

            // Lowers the input block in case a purchase flow raised it.
            TransitionManager.Instance.BlockInput = false;
        }

        /// <summary>
        /// Unity IAP calls this for each completed store purchase. The receipt is checked locally
        /// with CrossPlatformValidator, and an IAPSecurityException marks it invalid. A valid
        /// receipt goes to GiveProductToUser; an invalid one only releases the input block. Both
        /// paths return Complete, so the store treats the transaction as finished.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var valid = true;

            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);

                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                valid = false;
            }

            if (valid)
            {
                return GiveProductToUser(args.purchasedProduct);
            }

            TransitionManager.Instance.BlockInput = false;

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

            TransitionManager.Instance.BlockInput = false;
        }

        /// <summary>
        /// Product.OnClick calls this only for packages with a price. Money packages go to the
        /// store. Credit-priced spins and tokens are first checked against the local credit
        /// balance, and a shortfall opens the not-enough-credits window instead of calling the
        /// server.
        /// </summary>
        public void Buy(InGameCurrency package)
        {
            switch (package.ResourceType)
            {
                case GameResourceType.credit:
                case GameResourceType.coins:
                    BuyProduct(package.Product);
                    break;

                case GameResourceType.spins:
                    if (UserController.Instance.Credits < package.Price)
                    {
                        ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                    }
                    else
                    {
                        BuySpins(package.Amount);
                    }
                    break;

                case GameResourceType.tokens:
                    if (UserController.Instance.Credits < package.Price)
                    {
                        ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                    }
                    else
                    {
                        BuyTokens(package.Amount);
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises the input block before the lookup. Each synchronous failure lowers it again,
        /// while a started purchase leaves it raised until ProcessPurchase or OnPurchaseFailed
        /// handles the result.
        /// </summary>
        private void BuyProduct(string productId)
        {
            TransitionManager.Instance.BlockInput = true;

            // If Purchasing has been initialized.
            if (IsPurchasingInitialized())
            {
                // ... look up the Product reference with the general product identifier.
                var product = _iStoreController.products.WithStoreSpecificID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    _iStoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation.
                    Debug.Log("FAIL. Not purchasing product, either is not found or is not available for purchase");

                    TransitionManager.Instance.BlockInput = false;
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet.
                // Consider waiting longer or retrying initialization.
                Debug.Log("FAIL. Not initialized.");

                TransitionManager.Instance.BlockInput = false;
            }
        }

        #endregion InAppPurchase Implementation

        #region InAppPurchase Workflow Implementation
        /// <summary>
        /// Posts the spin count as a form field to the buy-spins endpoint, with the user id and API
        /// token as URL parameters. The server's stats response goes to OnBuySpinsSuccess and a
        /// failure goes to OnBuySpinsError; both lower the input block.
        /// </summary>
        public void BuySpins(int spins)
        {
            TransitionManager.Instance.BlockInput = true;

            var parameters = new Dictionary<string, string>();
            parameters.Add("userId", Auth.UserId.ToString());
            parameters.Add("apiToken", Auth.AccessToken);

            var url = UrlManager.BuildApiUrl(UrlManager.UserBuySpins, parameters);

            var formFields = new WWWForm();
            formFields.AddField("spins", spins);

            TransitionManager.Instance.BlockInput = true;
            UserController.Instance.BuySpins(url, formFields, OnBuySpinsSuccess, OnBuySpinsError);
        }

        /// <summary>
        /// Same flow as BuySpins, for tokens.
        /// </summary>
        public void BuyTokens(int tokens)
        {
            TransitionManager.Instance.BlockInput = true;

            var parameters = new Dictionary<string, string>();
            parameters.Add("userId", Auth.UserId.ToString());
            parameters.Add("apiToken", Auth.AccessToken);

            var url = UrlManager.BuildApiUrl(UrlManager.UserBuyTokens, parameters);

            var formFields = new WWWForm();
            formFields.AddField("tokens", tokens);

            TransitionManager.Instance.BlockInput = true;
            UserController.Instance.BuyTokens(url, formFields, OnBuyTokensSuccess, OnBuyTokensError);
        }

        /// <summary>
        /// Reports a validated store purchase to the server with the product id, the lowercased
        /// platform name, the transaction id and the receipt. Complete is returned right away,
        /// without waiting for the server's answer, which arrives later in
        /// OnGiveProductToUserSuccess or OnGiveProductToUserError.
        /// </summary>
        public PurchaseProcessingResult GiveProductToUser(UnityEngine.Purchasing.Product product)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("userId", Auth.UserId.ToString());
            parameters.Add("productId", product.definition.id);
            parameters.Add("platform", Settings.RuntimePlatform.ToLower());
            parameters.Add("apiToken", Auth.AccessToken);

            var url = UrlManager.BuildApiUrl(UrlManager.UserPurchase, parameters);

            var formFields = new WWWForm();
            formFields.AddField("transactionId", product.transactionID);
            formFields.AddField("receipt", product.receipt);

            TransitionManager.Instance.BlockInput = true;

            UserController.Instance.Purchase(url, formFields, OnGiveProductToUserSuccess, OnGiveProductToUserError);

            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Applies the server's credit and coin totals, then reloads the user; once that succeeds,
        /// it reopens the current tab so the rows reflect the new balance. A null stats response
        /// only lowers the input block.
        /// </summary>
        private void OnGiveProductToUserSuccess(Entities.User.Stats stats)
        {
            TransitionManager.Instance.BlockInput = false;

            if (stats == null)
            {
                return;
            }

            Debug.Log(stats.credit);

            UserController.Instance.Credits = stats.credit;
            UserController.Instance.Coins = stats.coins;

            UserController.Instance.GetUser(OnGetUserSuccess);
        }

        private void OnGiveProductToUserError(Error error)
        {
            TransitionManager.Instance.BlockInput = false;
        }

        private void OnGetUserSuccess()
        {
            Open(_activeTab);
        }

        /// <summary>
        /// Takes the credit and spin totals from the server instead of adjusting the local counts,
        /// then confirms with a modal.
        /// </summary>
        private void OnBuySpinsSuccess(Entities.User.Stats stats)
        {
            TransitionManager.Instance.BlockInput = false;

            if (stats == null) return;

            UserController.Instance.Credits = stats.credit;
            UserController.Instance.Spins = stats.spins;

            ModalWindowManager.Instance.OpenInfo("Purchase successful", Resources.Load<Sprite>("Sprites/UI/Common/Icons/Spin"));
        }

        private void OnBuySpinsError(Error error)
        {
            TransitionManager.Instance.BlockInput = false;

            ModalWindowManager.Instance.OpenInfo("Unable to buy spins", Resources.Load<Sprite>("Sprites/UI/Common/Icons/Spin"));
        }

        /// <summary>
        /// Same as OnBuySpinsSuccess, for tokens.
        /// </summary>
        private void OnBuyTokensSuccess(Entities.User.Stats stats)
        {
            TransitionManager.Instance.BlockInput = false;

            if (stats == null) return;

            UserController.Instance.Credits = stats.credit;
            UserController.Instance.Tokens = stats.tokens;

            ModalWindowManager.Instance.OpenInfo("Purchase successful", Resources.Load<Sprite>("Sprites/UI/Common/Icons/Token"));
        }

        private void OnBuyTokensError(Error error)
        {
            TransitionManager.Instance.BlockInput = false;

            ModalWindowManager.Instance.OpenInfo("Unable to buy tokens", Resources.Load<Sprite>("Sprites/UI/Common/Icons/Token"));
        }

        #endregion InAppPurchase Workflow Implementation

        /// <summary>
        /// True only after OnInitialized has stored both the store controller and the extension
        /// provider.
        /// </summary>
        private bool IsPurchasingInitialized()
        {
            return _iStoreController != null && _iExtensionProvider != null;
        }
    }
}
