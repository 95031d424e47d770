/*
 * Shows a floating badge on the main canvas with the player's uncollected sales, kept over the
 * register item in the store. Tapping the badge sends a request to collect the balance. Create
 * loads the prefab and stores it in the static instance before calling Init. Init moves the badge
 * onto the canvas and hides it early in the tutorial. While the badge is enabled, Update
 * re-projects the register's tooltip point every frame and coin-balance change events refresh the
 * text. The Busy flag and SetState dim the badge and block taps while a collect request is
 * pending; a successful reply copies the new totals and restores it, and a failed one restores it.
 */
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using Ralleno.Scenes.Home;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MWRegisterSalesUI : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Set by Create. Tutorial and TutorialStep reach the badge through this field and check it for
    /// null first.
    /// </summary>
    public static MWRegisterSalesUI instance;

    public Text TextSales;
    public GameObject Container;
    /// <summary>
    /// True while a collect request is outstanding. ClaimCoinBalance returns early while it is set,
    /// so repeated taps send only one request.
    /// </summary>
    public bool Busy;

    [SerializeField]
    private MWStoreItem _register;
    [SerializeField]
    private CanvasGroup _cGroup;
    [SerializeField]
    private RectTransform _rTransformSales;
    [SerializeField]
    private RectTransform _rTransformCanvas;

    /// <summary>
    /// Finds the first store entity with subcategory REGISTER that has a renderer, and caches that
    /// renderer's MWStoreItem. If none exists yet, it returns null and searches again on the next
    /// access.
    /// </summary>
    public MWStoreItem Register
    {
        get
        {
            if(_register == null)
            {                    
                StoreStruct.StoreEntity storeEntity = MWStore.Instance.StoreStruct.Entities.FirstOrDefault(x => (x.SubCategory == ItemSubCategory.REGISTER));
                if (storeEntity != null && storeEntity.Renderer != null)
                {
                    _register = storeEntity.Renderer.GetComponent<MWStoreItem>();
                }
            }
            return _register;
        }
    }

    /// <summary>
    /// Awake runs inside Instantiate, so the rect and canvas references Init uses are already set
    /// when Init is called. The register argument is not read by Init; the badge finds its register
    /// through the Register property.
    /// </summary>
    public static void Create(MWStoreItem register)
    {
        GameObject source = Resources.Load<GameObject>("Prefabs/Home/RegisterSales");
        GameObject instanceObj = Instantiate(source);
        instance = instanceObj.GetComponent<MWRegisterSalesUI>();
        Init(register);
    }

    void Awake()
    {
        _rTransformSales = GetComponent<RectTransform>();
        _rTransformCanvas = HomeStore.Instance.CanvasMainRectTransform;
        _cGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        UpdateCoinBalance();
    }

    public static void Init(MWStoreItem register)
    {        
        instance._rTransformSales.SetParent(instance._rTransformCanvas);
        instance._rTransformSales.localScale = Vector3.one;
        // Making the badge the first sibling draws it behind every other child of the main canvas.
        instance._rTransformSales.SetAsFirstSibling();        

        // Outside the tutorial, or from step 14 on, the badge stays visible. Otherwise it is
        // deactivated, and TutorialStep.ShowStep15 turns it back on.
        if (!UserController.Instance.Tutorial || TutorialManager.Step >= 14)
            return;

        if (instance != null)
        {
            instance.transform.gameObject.SetActive(false);           
        }        
    }

    void OnEnable()
    {
        // The listener is removed again in OnDisable, so a hidden badge ignores balance changes
        // and re-enabling it never adds a second listener.
        UserController.Instance.OnResourceValueChanged.AddListener(OnResourceValueChanged);
    }

    void OnDisable()
    {
        UserController.Instance.OnResourceValueChanged.RemoveListener(OnResourceValueChanged);
    }

    void Update()
    {
        CalculatePosition();
    }    

    public void OnPointerClick(PointerEventData eventData)
    {
        ClaimCoinBalance();
    }

    /// <summary>
    /// Converts the register's viewport point into an offset from the canvas centre. For example,
    /// viewport (0.75, 0.5) on an 800x600 canvas gives (0.75*800-400, 0.5*600-300) = (200, 0).
    /// </summary>
    void CalculatePosition()
    {
        if (Register == null)
            return;

        Vector2 viewVector = HomeStore.Instance.CameraMain.WorldToViewportPoint(Register.GetTooltipPosition());
        Vector3 proportionalPosition = new Vector3(
            viewVector.x * _rTransformCanvas.sizeDelta.x - _rTransformCanvas.sizeDelta.x * 0.5f,
            viewVector.y * _rTransformCanvas.sizeDelta.y - _rTransformCanvas.sizeDelta.y * 0.5f, 0);

        _rTransformSales.anchoredPosition3D = proportionalPosition;
    }

    void OnResourceValueChanged(GameResourceType type, long value, long difference)
    {
        if (type != GameResourceType.coinBalance)
            return;
        UpdateCoinBalance();
    }

    void UpdateCoinBalance()
    {
        // At zero or below, only the container is hidden; the text and the Busy/state values are
        // left as they were.
        bool sales = UserController.Instance.CoinBalance>0;
        if (sales)
        {
            TextSales.text = MWFormatting.ApplyAlphabeticalFormatting(UserController.Instance.CoinBalance);
            // Any positive balance clears Busy and restores full opacity, so a coin-balance change
            // event also re-enables tapping.
            Busy = false;
            SetState(true);
        }
        Container.SetActive(sales);
    }

    public void ClaimCoinBalance()
    {
        if (Busy)
            return;
        Busy = true;
        SetState(false);     

        WWWForm form = new WWWForm();
        form.AddField(string.Empty, string.Empty);
        
        UserController.Instance.CollectCoinBalance(form, OnPostCoinBalanceSuccess, OnPostCoinBalanceError);
    }

    /// <summary>
    /// Copies the server's coinBalance and coins into UserController before refreshing the badge.
    /// If the tutorial is waiting at step 15, this collect also brings up the Step16 overlay.
    /// </summary>
    void OnPostCoinBalanceSuccess(Ralleno.Entities.User.Stats change)
    {
        if (change == null)
            return;

        UserController.Instance.CoinBalance = change.coinBalance;
        UserController.Instance.Coins = change.coins;

        Busy = false;
        SetState(true);
        UpdateCoinBalance();
        if (UserController.Instance.Tutorial)
        {
            if (TutorialManager.Step == 15)
            {
                Tutorial.Instance.Step16.SetActive(true);
            }            
        }
    }

    void OnPostCoinBalanceError(Error error)
    {
        Busy = false;
        SetState(true);
    }

    void SetState(bool state)
    {
        // Disabled means taps pass through and the badge is drawn at 75% opacity; enabled restores
        // full opacity and input.
        _cGroup.blocksRaycasts = state;
        _cGroup.interactable = state;
        _cGroup.alpha = state ? 1 : 0.75f;
    }
}
