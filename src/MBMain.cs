/*
 * Runs the mystery box screen as a loop of server calls and box animations. A load call fetches
 * the avatar and boxes, dresses the avatar once, and fills the collection grid; the boxes then
 * open, close and shuffle through chained events before taps are accepted. A tap spends a guess
 * through the API, then loads the prize icon if it has one, reveals it in the box and flies it to
 * its control button. After that, a collection prize reloads the whole screen and any other prize
 * lets the player tap again. _listenBoxTapped gates taps throughout, and _currentBox and
 * _lastReward carry the active guess between callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ralleno.Common;
using Ralleno.Managers;
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Entities.User;
using Avatar = Ralleno.Entities.User.Avatar;

public class MBMain : MonoBehaviour 
{
    public AvatarDressingController AvatarDressingController;
    public MBSlotsContainer SlotsContainer;
    public MBBoxesController BoxesController;
    public MBItemsContainer ItemsContainer;

    public Text CollectionNameText;
    public GameObject Controlls;

    private List<MysteryBox> _mbInitResults;
    private MysteryBox _lastReward;
    private bool _listenBoxTapped = false;

    private List<long> _closetItems;
    private Dictionary<long, bool> _hasCollectionItemsInCloset;

    private string _collectionName;
    private bool _avatarHasBeenDressed;

    private GameObject _currentRewardFlyingObject;
    private GameObject _currentBox;

  

    public void Awake()
    {
        AssetBundleManager.CleanGlobalWaiting();
    }

    void Start()
    {
        _closetItems = UserController.Instance.User.Wardrobe.Closet;
        // Subscribed once for the object's life, so repeated StartGame calls do not add more tap
        // handlers.
        BoxesController.BoxTappedEvent += BoxTappedHandler;

        StartCoroutine(WaitAndStartGame());
    }

    void OnDestroy()
    {
        if (AssetBundleLoader.Instance != null)
            AssetBundleLoader.Instance.StopAllDownloading();

        AssetBundleManager.ForceClean();
    }

    IEnumerator WaitAndStartGame()
    {
        // The short wait defers the first server call until a moment after Start.
        yield return new WaitForSeconds(0.1f);
        StartGame();
    }

    /// <summary>
    /// Also called again after each collection prize, so it resets tap state and rebuilds the board
    /// from fresh server data.
    /// </summary>
    void StartGame()
    {
        _listenBoxTapped = false;
        _currentBox = null;

        BoxesController.ShowBoxes();

        Dictionary<string, string> urlVars = new Dictionary<string, string>();
        urlVars.Add("userId", Auth.UserId.ToString());
        urlVars.Add("apiToken", Auth.AccessToken);
        var url = UrlManager.BuildApiUrl(UrlManager.UserMysteryBox, urlVars);

        // Input stays blocked until either the success or the error callback clears it.
        TransitionManager.Instance.BlockInput = true;
        UserController.Instance.GetMysteryBox(url, OnGetMysteryBoxSuccess, OnGetMysteryBoxError);
    }

    void OnGetMysteryBoxSuccess(Avatar avatar, List<MysteryBox> boxes)
    {
        TransitionManager.Instance.BlockInput = false;

        _mbInitResults = boxes;
        DressUpAvatar(avatar);

        // A box's list position is the index passed to the boxes controller, so the server order
        // decides which box holds which reward.
        for(int i=0;i<boxes.Count;i++)
        {
            MysteryBox box = boxes[i];
            if(box.RewardType == MBRewardType.CollectionItem)
            {   
                LoadCollectionItems(box);
                RefreshCollectionItems(box.ValueCollectionItem);
            }

            BoxesController.ApplyRewardForBoxWithIndex(box, i);
        }
    }

    void OnGetMysteryBoxError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.BlockInput = false;
    }

    void OnRewardItemSpriteLoaded(AssetBundleKeeper keeper)
    {
        // Only the first asset id is used. If that id is missing from the loaded assets the method
        // returns and the reveal does not go on; with no id at all, the sprite made here is kept.
        string assetId = keeper.AssetsIds.FirstOrDefault();

        Sprite sprite = new Sprite();
        if (assetId != null && !keeper.Assets.TryGetValue(assetId, out sprite))
            return;

        _lastReward.RewardSprite = sprite;
        AfterRewardItemSpriteLoaded();
    }

    /// <summary>
    /// Reached either after the prize icon loads or directly for credit and dollar prizes, which
    /// have nothing to load.
    /// </summary>
    void AfterRewardItemSpriteLoaded()
    {
        BoxesController.StopJumpingBox(_currentBox);
        BoxesController.ApplyRewardForBox(_lastReward, _currentBox);
        BoxesController.UncloseBox(_currentBox);

        StartCoroutine(WaitAndMoveReward());
    }
        
    IEnumerator WaitAndMoveReward()
    {
        yield return new WaitForSeconds(MBConstants.TWEEN_REWARD_TO_TARGET_DELAY);
        TweenRewardToTarget();
    }
 
    void TweenRewardToTarget()
    {
        // Credit and dollar prizes skip the flight and go straight to the end-of-reveal step.
        if (_lastReward.RewardType == MBRewardType.MallCredits || _lastReward.RewardType == MBRewardType.MallDollars)
        {
            OnTweenRewardToTarget();
            return;
        }

        _currentRewardFlyingObject = BoxesController.BoxRewardObject(_currentBox);

        RectTransform rectTransform = _currentRewardFlyingObject.GetComponent<RectTransform>();
        // Reparenting to this object lets the prize object leave the box and move freely over the
        // screen.
        rectTransform.parent = gameObject.GetComponent<RectTransform>();
        rectTransform.localScale = new Vector3(MBConstants.TWEEN_REWARD_TO_TARGET_START_SCALE,
                                               MBConstants.TWEEN_REWARD_TO_TARGET_START_SCALE,
                                               MBConstants.TWEEN_REWARD_TO_TARGET_START_SCALE);

        // The move aims 20 units right of and below the button's world position; both tweens use
        // the same duration, and only the scale tween's oncomplete, called by method name on this
        // object, goes on to OnTweenRewardToTarget.
        RectTransform buttonRectTransform = ButtonRectTransformTargetForReward(_lastReward);
        if (buttonRectTransform != null)
        {
            Hashtable hashPosition = new Hashtable();
            hashPosition.Add("x", buttonRectTransform.position.x + 20);
            hashPosition.Add("y", buttonRectTransform.position.y - 20);
            hashPosition.Add("time", MBConstants.TWEEN_REWARD_TO_TARGET_DURATION);
            hashPosition.Add("easetype", iTween.EaseType.easeInQuint);

            iTween.MoveTo(_currentRewardFlyingObject, hashPosition);

            var hashScale = new Hashtable();
            hashScale.Add("x", MBConstants.TWEEN_REWARD_TO_TARGET_END_SCALE);
            hashScale.Add("y", MBConstants.TWEEN_REWARD_TO_TARGET_END_SCALE);
            hashScale.Add("time", MBConstants.TWEEN_REWARD_TO_TARGET_DURATION);
            hashScale.Add("easetype", iTween.EaseType.easeInQuint);
            hashScale.Add("oncomplete", "OnTweenRewardToTarget");
            hashScale.Add("oncompletetarget", gameObject);

            iTween.ScaleTo(_currentRewardFlyingObject, hashScale);
        }
    }

    /// <summary>
    /// Stockroom and collection prizes fly to the closet button, credits to the credits resource
    /// and dollars to the coins resource; the `as` cast yields null when the found child is not a
    /// RectTransform.
    /// </summary>
    RectTransform ButtonRectTransformTargetForReward(MysteryBox reward)
    {
        string buttonName = null;

        switch (reward.RewardType)
        {
            case MBRewardType.StockroomItem:
            case MBRewardType.CollectionItem:
                buttonName = "ButtonCloset";
                break;
            case MBRewardType.MallCredits:
                buttonName = "ResourceCredits";
                break;
            case MBRewardType.MallDollars:
                buttonName = "ResourceCoins";
                break;
        }

        return Controlls.transform.Find(buttonName) as RectTransform;
    }

    /// <summary>
    /// Public because the scale tween calls it by name.
    /// </summary>
    public void OnTweenRewardToTarget()
    {
        Destroy(_currentRewardFlyingObject);
        _currentRewardFlyingObject = null;
        _currentBox = null;

        StartCoroutine(WaitAndShowShareAlert());
    }

    IEnumerator WaitAndShowShareAlert()
    {
        yield return new WaitForSeconds(MBConstants.SHARE_POPUP_SHOW_DELAY);

        // Exceptions from this step are caught and dropped, so the loop does not resume if one is
        // thrown here.
        try
        {
            if (_lastReward.RewardType == MBRewardType.CollectionItem)
            {
                StartGame();
            }
            else
            {
                _listenBoxTapped = true;
                BoxesController.StartSpringing();
            }
        }
        catch(Exception) {}
    }
 
    /// <summary>
    /// Only the first call dresses the avatar; later loads skip straight to the finished step, so
    /// opening the boxes always goes through OnAvatarDressUpFinished.
    /// </summary>
    void DressUpAvatar(Avatar avatar)
    {
        if(_avatarHasBeenDressed)
        {
            OnAvatarDressUpFinished();
            return;
        }
                
        _avatarHasBeenDressed = true;
        AvatarDressingController.OnDressUpFinished.AddListener(OnAvatarDressUpFinished);

        // If dressing throws, input is released and the finished step runs by hand, so the box
        // sequence still starts.
        try
        {
            AvatarDressingController.DressUpAvatar(avatar);
        }
        catch(Exception)
        {
            TransitionManager.Instance.BlockInput = false;
            OnAvatarDressUpFinished();
        }
    }
 
    void OnAvatarDressUpFinished()
    {
        // Removing the listener here pairs with the single AddListener, so a later dressing event
        // will not restart the sequence.
        AvatarDressingController.OnDressUpFinished.RemoveListener(OnAvatarDressUpFinished);

        // An empty box list ends play: the boxes are removed and no open, close or shuffle runs.
        if(_mbInitResults.Count == 0)
        {
            Debug.Log("finished");
            BoxesController.RemoveBoxes();
            return;
        }

        // start game
        BoxesController.IsBusy = true;

        BoxesController.OpenCompleteEvent += OpenCompleteHandler;
        BoxesController.OpenBoxes();
    }
 
    void LoadCollectionItems(MysteryBox data)
    {
        // Only catalog items of collection type are kept, and cell i is filled from the i-th kept
        // id; an item with no small icon leaves its cell unchanged.
        var ids = data.ValueCollectionItem.Where(id => CatalogController.Instance.GetItem(id).Type == (int)ItemType.Collection).ToList();
        
        for (int i=0;i<ids.Count;i++)
        {
            long itemId = ids[i];

            // get big and small images
            List<Asset> assets = CatalogController.Instance.GetAssets(itemId);
            Asset smallIcon = assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());
            if (smallIcon == null)
                continue;
            
            var url = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Preview);
            var assetsList = new List<string> { smallIcon.Id.ToString() };
            var keeper = new AssetBundleKeeper(itemId, url, 1, assetsList, OnAssetBundleDowloaded, ItemsContainer.GetCellGameObject(i));

            AssetBundleLoader.Instance.Download(keeper);
        }
    }

    /// <summary>
    /// Each download calls OnRewardItemSpriteLoaded. A null asset list or a missing small icon
    /// returns from the whole method, which skips any later items too.
    /// </summary>
    void LoadGuessResults(List<long> items)
    {
        foreach(long itemId in items)
        {
            // get big and small images
            List<Asset> assets = CatalogController.Instance.GetAssets(itemId);
            if(assets == null)
                return;

            Asset smallIcon = assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());
            if (smallIcon == null)
                return;
            
            var url = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Preview);
            var assetsList = new List<string> { smallIcon.Id.ToString() };
            var keeper = new AssetBundleKeeper(itemId, url, 1, assetsList, OnRewardItemSpriteLoaded);

            AssetBundleLoader.Instance.Download(keeper);
        }
    }

    /// <summary>
    /// The dictionary keeps one closet flag per collection item across calls; removing and
    /// re-adding an id updates its flag. The collection title is taken from the first collection
    /// item seen.
    /// </summary>
    void RefreshCollectionItems(List<long> list)
    {
        if (_hasCollectionItemsInCloset == null)
            _hasCollectionItemsInCloset = new Dictionary<long, bool>();

        foreach (var itemId in list)
        {
            var item = CatalogController.Instance.GetItem(itemId);
            if (item.Type != (int)ItemType.Collection)
                continue;

            if(_collectionName == null)
                _collectionName = item.Label;
            
            if (_hasCollectionItemsInCloset.ContainsKey(itemId))
                _hasCollectionItemsInCloset.Remove(itemId);

            _hasCollectionItemsInCloset.Add(itemId, _closetItems.Contains(itemId));
        }

        // Cell i takes the i-th value in the dictionary's enumeration order, lit if the item is in
        // the closet and dimmed if not.
        List<bool> cellStatuses = _hasCollectionItemsInCloset.Values.ToList();

        for(int i=0;i<cellStatuses.Count;i++)
        {
            bool hasItemInCloset = cellStatuses[i];
            ItemsContainer.SetItemHighlighted(hasItemInCloset, i, true);
        }
    }

    void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        // The collection title is shown when the first icon arrives, once RefreshCollectionItems
        // has set it.
        CollectionNameText.text = _collectionName;

        // assign sprite to the image object
        foreach(string assetId in keeper.AssetsIds)
        {
            Sprite sprite = new Sprite();
            if(assetId != null && !keeper.Assets.TryGetValue(assetId, out sprite))
                return;

            var image = keeper.GameObject.GetComponent<Image>();
            image.preserveAspect = true;
            image.sprite = sprite;
        }
    }





    IEnumerator ShuffleAfter(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Subscribing before starting the animation makes sure the completion event is not missed.
        BoxesController.ShuffleCompleteEvent += ShuffleCompleteHandler;
        BoxesController.DoPlayShuffleAnimation();
    }






    /// <summary>
    /// The chain runs open, then close, then a one second pause, then shuffle; each handler
    /// unsubscribes itself so a later round does not fire it twice.
    /// </summary>
    void OpenCompleteHandler()
    {
        BoxesController.OpenCompleteEvent -= OpenCompleteHandler;
        BoxesController.CloseCompleteEvent += CloseCompleteHandler;
        BoxesController.CloseBoxes();
    }

    void CloseCompleteHandler()
    {
        BoxesController.CloseCompleteEvent -= CloseCompleteHandler;
        StartCoroutine(ShuffleAfter(1));
    }

    void ShuffleCompleteHandler()
    {
        BoxesController.ShuffleCompleteEvent -= ShuffleCompleteHandler;

        _listenBoxTapped = true;
        _currentBox = null;
        BoxesController.IsBusy = false;
    }

    void BoxTappedHandler()
    {
        if(!_listenBoxTapped)
            return;

        // check if have enough credits to guess
        if (UserController.Instance.Credits < 4)
        {
            ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
            return;
        }

        // assign the current box
        _listenBoxTapped = false;  
        _currentBox = BoxesController.LastTappedBox;

        BoxesController.StopSpringing();
        BoxesController.StartJumpingBox(_currentBox);

        // call api
        Dictionary<string, string> urlVars = new Dictionary<string, string>();
        urlVars.Add("userId", Auth.UserId.ToString());
        urlVars.Add("apiToken", Auth.AccessToken);
        var url = UrlManager.BuildApiUrl(UrlManager.UserMysteryBox, urlVars);

        var form = new WWWForm();
        // The form carries one empty field, giving the guess call a body to send.
        form.AddField(string.Empty, string.Empty);

        TransitionManager.Instance.BlockInput = true;
        UserController.Instance.GuessMysteryBox(url, form, OnGuessMysteryBoxSuccess, OnGuessMysteryBoxError);
    }

    void OnGuessMysteryBoxSuccess(List<MysteryBox> boxes, Stats stats)
    {
        TransitionManager.Instance.BlockInput = false;

        BoxesController.StopJumpingBox(_currentBox);

        _mbInitResults = boxes;
        UserController.Instance.Credits = stats.credit;
        UserController.Instance.Coins = stats.coins;

        SoundManager.Instance.PlaySingle(SoundManager.Instance.WinPrizeSound);

        // The first returned box is taken as the prize of this guess.
        MysteryBox box = boxes[0];
        _lastReward = box;

        List<long> items = null;
        switch(box.RewardType)
        {
            case(MBRewardType.StockroomItem):
                items = box.ValueStockItem;
                break;
            case(MBRewardType.CollectionItem):
                items = box.ValueCollectionItem;
                // The won item goes into the local closet list before the refresh, so its cell
                // lights up.
                _closetItems.Add(items[0]);
                RefreshCollectionItems(items);
                break;
        }

        // if item doesn't need loading animate apply it
        if(items==null)
            AfterRewardItemSpriteLoaded();
        else
            LoadGuessResults(items);
    }

    void OnGuessMysteryBoxError(Error error)
    {
        TransitionManager.Instance.BlockInput = false;
        // Taps are enabled again so the player can retry after a failed guess.
        _listenBoxTapped = true;

        BoxesController.StopJumpingBox(_currentBox);
    }

}
