/*
 * Displays one row of the neighbors scroll list: it fills itself from a Friend record and turns
 * its button clicks into social actions. The list controller passes a row index to
 * ScrollCellIndex, which raises OnIndexChangedAction; the controller answers by calling SetData.
 * SetData picks either the invite layout or the user-data layout, and the user-data layout starts
 * a profile picture download. Clicks go through OnClick, which uses the friend's Type to send an
 * app request, load the store scene or accept a request. Accept and decline disable the row's
 * buttons until their callback either rebuilds the whole list or turns the buttons back on. The
 * Friend field is shared state: a picture that arrives late is dropped when the field no longer
 * holds the friend it was requested for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Ralleno.Controllers;
using Ralleno.Entities.User;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Friend = Ralleno.Entities.User.Friend;

namespace Ralleno.Scenes.Neighbors
{
    /// <summary>
    /// A cell can be given a new friend through SetData while work for the previous friend is still
    /// pending, so the callbacks that run later check or read the current Friend field.
    /// </summary>
    public class Cell : MonoBehaviour
    {

        #region Global Variables
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public Entities.User.Friend Friend;
        /// <summary>
        /// The user data
        /// </summary>
        public GameObject UserData;
        /// <summary>
        /// The user invite
        /// </summary>
        public GameObject UserInvite;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public Text Name;
        /// <summary>
        /// The level.
        /// </summary>
        public GameObject Level;
        /// <summary>
        /// Gets or sets the background.
        /// </summary>
        public Image Background;
        /// <summary>
        /// Gets or sets the photo.
        /// </summary>
        public Image Photo;
        /// <summary>
        /// Gets or sets the loading image.
        /// </summary>
        public Image LoadingImage;
        /// <summary>
        /// Gets or sets the action button.
        /// </summary>
        public Button ActionButton;
        /// <summary>
        /// The decline button
        /// </summary>
        public Button DeclineButton;
        /// <summary>
        /// The background button
        /// </summary>
        public Button BackgroundButton;
        /// <summary>
        /// The add button
        /// </summary>
        public Button Add;
        #endregion

        /// <summary>
        /// Called when [index changed action].
        /// </summary>
        public UnityEngine.Events.UnityAction<GameObject, int> OnIndexChangedAction;

        #region Event Functions

        private void OnEnable()
        {
            // Listeners are added here and removed in OnDisable as matching pairs, so a cell that
            // is disabled and enabled again does not collect duplicate handlers that would fire
            // twice per click.
            ActionButton.onClick.AddListener(OnClick);
            // The background and the action button share OnClick, so tapping anywhere on the row
            // does the same thing as the labelled button.
            BackgroundButton.onClick.AddListener(OnClick);
            DeclineButton.onClick.AddListener(OnDeclineClick);
            Add.onClick.AddListener(OnAdd);
        }

        private void OnDisable()
        {
            // RemoveListener matches by delegate equality, so these method groups remove exactly
            // what OnEnable added; lambdas could not be removed this way.
            ActionButton.onClick.RemoveListener(OnClick);
            BackgroundButton.onClick.RemoveListener(OnClick);
            DeclineButton.onClick.RemoveListener(OnDeclineClick);
            Add.onClick.RemoveListener(OnAdd);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Scrolls the index of the cell.
        /// </summary>
        /// <param name="idx">The index.</param>
        public void ScrollCellIndex(int idx)
        {
            // The controller sets this handler when the cell is created, and an index that arrives
            // before then is ignored.
            if (OnIndexChangedAction != null)
            {
                OnIndexChangedAction(gameObject, idx);
            }
        }

        public void SetData(Entities.User.Friend friend)
        {
            // Friend is stored before any download starts, so the download callback can check that
            // the cell still shows this friend.
            Friend = friend;

            
            
            // The background is set for both layouts; the invite row's Friend has no Rank, so it
            // gets the default sprite.
            Background.sprite = GetBackgroundByRank(friend.Rank);

            // IsNew marks the placeholder invite row that RefillNeighbors puts at the top of the
            // list.
            if (friend.IsNew)
            {
                RenderUserInviteTemplate(friend);
            }
            else
            {
                RenderUserDataTemplate(friend);
            }
        }
        #endregion

        #region Actions

        private void RenderUserDataTemplate(Entities.User.Friend friend)
        {
            UserData.SetActive(true);
            UserInvite.SetActive(false);
            Name.text = friend.Name;
            ActionButton.interactable = true;
            BackgroundButton.interactable = true;
            // The label goes on the first Text found under the button, and a Type with no match in
            // GetActionButtonText gives an empty label.
            ActionButton.GetComponentInChildren<Text>().text = GetActionButtonText(friend.Type);

            // Only incoming requests show a decline button; setting interactable to true here
            // undoes the disabling done by an earlier accept or decline on this row.
            if (friend.Type == Common.Enums.NeighborsSceneActionButtonType.Request)
            {
                DeclineButton.gameObject.SetActive(true);
                DeclineButton.interactable = true;
            }
            else
            {
                DeclineButton.gameObject.SetActive(false);
            }

            // The spinner is shown and the old photo hidden until the new picture arrives, so the
            // row never shows the previous friend's face.
            ShowSpinner(true);
            Photo.gameObject.SetActive(false);
            const string url = "https://graph.facebook.com/{0}/picture?width=128&height=128";
            // Replace fills in the placeholder directly; for an Id of 42 the request asks the
            // Graph API for user 42's picture at 128 by 128.
            var targetUrl = url.Replace("{0}", friend.Id.ToString());
            // The lambda compares the current Friend with the captured friend by reference; if
            // SetData has moved the row to someone else in the meantime, the sprite is thrown
            // away.
            TextureLoader.Instance.Download(targetUrl, sprite => { if (Friend == friend) OnTextureRequestComplete(sprite); }, new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Called when [texture request complete].
        /// </summary>
        /// <param name="sprite">The texture.</param>
        private void OnTextureRequestComplete(Sprite sprite)
        {
            // When the download gives no sprite, nothing changes: the photo stays hidden.
            if (sprite == null)
            {
                return;
            }
            
            Photo.gameObject.SetActive(true);
            ShowSpinner(false);
            // The sprite is applied through a coroutine so the photo can fade in over the
            // following frames.
            StartCoroutine(ApplySprite(sprite));
        }

        /// <summary>
        /// The invite layout needs no per-friend fields; it only swaps which of the two blocks is
        /// visible.
        /// </summary>
        private void RenderUserInviteTemplate(Entities.User.Friend friend)
        {
            UserData.SetActive(false);
            UserInvite.SetActive(true);
        }

        /// <summary>
        /// Gets the background by rank.
        /// </summary>
        /// <param name="rank">The rank.</param>
        /// <returns>string</returns>
        private static Sprite GetBackgroundByRank(string rank)
        {
            // The match is exact and case-sensitive, so "gold", an empty string or null all get
            // the none_rank sprite.
            switch (rank)
            {
                case "Pink":
                    return Resources.Load<Sprite>("Sprites/Neighbors/pink_rank");
                case "Gold":
                    return Resources.Load<Sprite>("Sprites/Neighbors/gold_rank");
                case "Silver":
                    return Resources.Load<Sprite>("Sprites/Neighbors/silver_rank");
                case "Bronze":
                    return Resources.Load<Sprite>("Sprites/Neighbors/bronze_rank");
                default:
                    return Resources.Load<Sprite>("Sprites/Neighbors/none_rank");
            }
        }

        /// <summary>
        /// Gets the text of the action button.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>string</returns>
        private string GetActionButtonText(Common.Enums.NeighborsSceneActionButtonType type)
        {
            // The string starts empty, so any Type not listed here gives a blank label.
            var buttonText = string.Empty;
            switch (type)
            {
                case Common.Enums.NeighborsSceneActionButtonType.Friend:
                    buttonText = "Add";
                    break;
                case Common.Enums.NeighborsSceneActionButtonType.Neighbor:
                    buttonText = "Visit";
                    break;
                case Common.Enums.NeighborsSceneActionButtonType.Request:
                    buttonText = "Accept";
                    break;
            }

            return buttonText;
        }

        private void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            // The same Type chose the label, so the text matches the action: "Add" sends an
            // invite, "Visit" opens the store and "Accept" calls the server.
            switch (Friend.Type)
            {
                case Common.Enums.NeighborsSceneActionButtonType.Friend:
                    InviteAction(Friend);
                    break;
                case Common.Enums.NeighborsSceneActionButtonType.Neighbor:
                    VisitAction(Friend);
                    break;
                case Common.Enums.NeighborsSceneActionButtonType.Request:
                    AcceptAction(Friend);
            break;
            }
        }

        private void OnDeclineClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // The decline button is only shown for Request rows, so this path only runs for
            // incoming requests.
            DeclineAction(Friend);
        }

        /// <summary>
        /// Visits the action.
        /// </summary>
        /// <param name="friend">The friend.</param>
        private void VisitAction(Entities.User.Friend friend)
        {
            // These static values are set before the scene loads so the next scene can read them;
            // NeighborStore.Start passes Floor to the store, and setting it to 1 here means every
            // visit starts on the first floor.
            NeighborStore.Floor = 1;
            TransitionManager.UserId = friend.Id;
            TransitionManager.Scene.NeighborStore.LoadScene(true);
        }

        /// <summary>
        /// Invite action.
        /// </summary>
        /// <param name="friend">The friend.</param>
        private void InviteAction(Entities.User.Friend friend)
        {
            // The app request goes to exactly one recipient, the friend on this row.
            var toIds = new List<string> { friend.Id.ToString() };
            // This payload is turned into JSON and attached as the request's data string; referrer
            // holds the invited friend's id.
            var appRequestData = new NeighborAppRequestData
            {
                mwrefcat = "friend_invite_i",
                referrer = friend.Id.ToString()
            };

            var data = JsonUtility.ToJson(appRequestData);
            // The filters, excluded ids and maximum recipients are passed as null, the title is
            // empty, and NeighborAppRequest receives the result.
            FB.AppRequest("Play Mall World and we both get bonus Mall Credit to go shopping!", toIds, null, null, null, data, string.Empty, NeighborAppRequest);
        }

        /// <summary>
        /// Accept action.
        /// </summary>
        /// <param name="friend">The friend.</param>
		private void AcceptAction(Friend friend)
		{
			// All three buttons are disabled so a second accept, or a decline, cannot be sent
			// while this call is in flight; OnAcceptError turns them back on, and on success the
			// list is rebuilt.
			ActionButton.interactable = false;
			BackgroundButton.interactable = false;
			DeclineButton.interactable = false;

			// The user id, the friend id and the token go to BuildApiUrl together with the
			// relations endpoint, and the form that is sent stays empty.
			var data = new Dictionary<string, string>
			{
				{"userId", Common.Auth.UserId.ToString()},
				{ "friendId", friend.Id.ToString() },
				{"apiToken", Common.Auth.AccessToken }
			};

			var url = UrlManager.BuildApiUrl(UrlManager.UserActionRelations, data);
			var form = new WWWForm();
			// This turns on the global loading overlay; both the success and the error callback
			// turn it off again.
			TransitionManager.Instance.LoadingAnimation = true;
			NeighborController.Instance.Accept(url, form, friend, OnAcceptSuccess, OnAcceptError);
		}

        private void OnAcceptSuccess(Friend friend)
        {
            // ToList copies the matching entries first, and then every entry with that Id is
            // changed to Neighbor; after the refill the friend appears among the neighbors instead
            // of the requests.
            FriendController.Instance.Friends.Where(f => f.Id == friend.Id).ToList().ForEach(s => { s.Type = Common.Enums.NeighborsSceneActionButtonType.Neighbor; });
            // The list is rebuilt through the singleton, so this row gets new data, and
            // RenderUserDataTemplate makes its buttons interactable again.
            Controller.Instance.RefillNeighbors();
            TransitionManager.Instance.LoadingAnimation = false;
        }

        private void OnAcceptError(Entities.Error error)
        {
            // On failure the buttons are turned back on so the user can try again.
            ActionButton.interactable = true;
            BackgroundButton.interactable = true;
            DeclineButton.interactable = true;
            TransitionManager.Instance.LoadingAnimation = false;
        }

        /// <summary>
        /// Declines the action.
        /// </summary>
        /// <param name="friend">The friend.</param>
        private void DeclineAction(Friend friend)
		{
			ActionButton.interactable = false;
			BackgroundButton.interactable = false;
			DeclineButton.interactable = false;

			var data = new Dictionary<string, string> {
			{"userId", Common.Auth.UserId.ToString()},
            { "friendId", friend.Id.ToString() },
			{"apiToken", Common.Auth.AccessToken }
			};

			var url = UrlManager.BuildApiUrl(UrlManager.UserActionRelations, data);
			var form = new WWWForm();
			TransitionManager.Instance.LoadingAnimation = true;
			NeighborController.Instance.Decline(url, form, friend, OnDeclineSuccess, OnDeclineError);
		}

		private void OnDeclineSuccess(Friend friend)
		{
			// Every entry with that Id is removed from the shared list, so the row is gone after
			// the refill.
			FriendController.Instance.Friends.RemoveAll(f => f.Id == friend.Id);	
            Controller.Instance.RefillNeighbors();
			TransitionManager.Instance.LoadingAnimation = false;
		}

        private void OnDeclineError(Ralleno.Entities.Error error)
		{
			ActionButton.interactable = true;
			BackgroundButton.interactable = true;
			DeclineButton.interactable = true;
			TransitionManager.Instance.LoadingAnimation = false;
		}

        /// <summary>
        /// Deletes the action.
        /// </summary>
        /// <param name="friend">The friend.</param>
		private void DeleteAction(Entities.User.Friend friend)
        {
            // Uses the same request fields as accept and decline, but its callbacks only clear the
            // loading overlay and leave the list and buttons as they were.
            var data = new Dictionary<string, string>
            {
                {"userId", Common.Auth.UserId.ToString()},
                { "friendId", friend.Id.ToString() },
                {"apiToken", Common.Auth.AccessToken }
            };

            var url = UrlManager.BuildApiUrl(UrlManager.UserActionRelations, data);
            var form = new WWWForm();
            TransitionManager.Instance.LoadingAnimation = true;
            NeighborController.Instance.Delete(url, form, OnDeleteSuccess, OnDeleteError);
        }

        /// <summary>
        /// Called when [delete success].
        /// </summary>
        private void OnDeleteSuccess()
        {
            TransitionManager.Instance.LoadingAnimation = false;
        }

        /// <summary>
        /// Called when [delete error].
        /// </summary>
        /// <param name="error">The error.</param>
        private void OnDeleteError(Entities.Error error)
        {
            TransitionManager.Instance.LoadingAnimation = false;
        }

        private void NeighborAppRequest(IAppRequestResult result)
        {
            // The result is not checked, so the row is locked as "Added" for any outcome until
            // SetData renders it again.
            ActionButton.GetComponentInChildren<Text>().text = "Added";
            ActionButton.interactable = false;
            BackgroundButton.interactable = false;

            Debug.Log(result.RawResult);
        }

        private void OnAdd()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            // These two URIs are the invite's target and its preview image for the mobile app
            // invite dialog.
            var url = new System.Uri("https://apps.facebook.com/rallenogame");
            var imageUrl = new System.Uri(@"https://fashion-cdn.example/mwimg/mw-logo-512x512.png");

            FB.Mobile.AppInvite(url, imageUrl, AppInviteCallback);
        }

        private void AppInviteCallback(IAppInviteResult result)
        {
            Debug.Log(result.RawResult);
        }
        #endregion

        #region Utils

        /// <summary>
        /// Shows the spinner.
        /// </summary>
        /// <param name="spinner">if set to <c>true</c> [spinner].</param>
        private void ShowSpinner(bool spinner)
        {
            // The spinner object is shown or hidden, and the fill countdown only starts when it is
            // being shown.
            LoadingImage.gameObject.SetActive(spinner);

            if (!spinner)
            { 
                return;
            }

            // Each call starts a new countdown coroutine that empties the spinner's fill over 5
            // seconds.
            StartCoroutine(CountDownAnimation(LoadingImage, 5f));
        }

        private IEnumerator ApplySprite(Sprite sprite)
        {
            // The alpha drops to 0 at once, then one frame passes before the sprite is swapped and
            // faded to full over 0.3 seconds, so the new picture never appears at full strength in
            // a single frame; both fades ignore the time scale.
            Photo.CrossFadeAlpha(0, 0, true);
            yield return null;
            Photo.sprite = sprite;
            Photo.CrossFadeAlpha(1, 0.3f, true);
        }

        /// <summary>
        /// Animates the fill amount of the image down to zero.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="time">The duration.</param>
        /// <returns>IEnumerator</returns>
        private IEnumerator CountDownAnimation(Image image, float time)
        {
            // With time set to 5, after 2.5 seconds the fill is 2.5 / 5 = 0.5; the last step can
            // go below zero, and Image.fillAmount limits the value to the range 0 to 1.
            float animationTime = time;
            while (animationTime > 0f) {
                animationTime -= Time.deltaTime;
                image.fillAmount = animationTime / time;
                yield return null;
            }
        }
        #endregion
    }
}
