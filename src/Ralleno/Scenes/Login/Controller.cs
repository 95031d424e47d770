/*
 * Runs the login scene: it sets up the Facebook SDK and then decides whether to sign the player in
 * automatically. A device with no stored credentials registers a guest at once; a stored token and
 * user id go straight to loading. Any other mix waits for the Facebook or guest buttons. Every
 * path ends in PreloadData, which chains the game fetch, the catalog database copy and the catalog
 * init and upgrade through callbacks before loading Home. The helper methods switch between the
 * login, transition and loading panels.
 */
using Facebook.Unity;
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using System;
using UnityEngine;
using UnityEngine.Analytics;

namespace Ralleno.Scenes.Login
{
    public class Controller : MonoBehaviour
    {
        public GameObject ButtonFacebookLogin;
        public GameObject ButtonPlayAsGuest;
        public GameObject TransitionModePanel;
        public GameObject LoginModePanel;
        public GameObject LoadingModePanel;
        public VersionChecker VersionChecker;

        void Awake()
        {
            // The login panel is shown first. FB.Init runs only on the first visit; when the SDK
            // is already initialised, authorization starts right away instead of in the init
            // callback.
            LoginMode();
            if (!FB.IsInitialized)
            {
                FB.Init(FacebookInitCallback, OnHideUnity);
            } else
            {
                AuthorizeUser();
            }
        }

        void Start()
        {
            SetUpLocalNotifications();

            // Destroys the active object named "MALL WORLD" that GameObject.Find returns.
            Destroy(GameObject.Find("MALL WORLD"));   
        }

        void AuthorizeUser()
        {
            // With no email, password or token and a zero user id, the player is treated as new:
            // PlayedGame is set, the transition panel is shown and a guest account is registered.
            // Stored email and password without a token fall through both checks and wait on the
            // login panel.
            if (string.IsNullOrEmpty(Auth.Email) && string.IsNullOrEmpty(Auth.Password) && string.IsNullOrEmpty(Auth.AccessToken) && Auth.UserId == 0)
            {
                Auth.PlayedGame = true;
                TransitionMode();
                RegisterGuest();
                return;
            }
            
            if(!string.IsNullOrEmpty(Auth.AccessToken) && Auth.UserId != 0)
            {
                PreloadData();
            }
        }

        //---- Events

        public void LogInViaFacebook()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            // Records the Facebook choice for the tutorial's final step only when PlayedGame is
            // set; the guest button does the same.
            if (Auth.PlayedGame)
            {
                Analytics.CustomEvent("Tutorial Step 33 - Log in with Facebook");
                Auth.ForgetPlayedGame();
                Auth.VisitedHomeScene = true;
            }

            if(!FB.IsInitialized)
            {
                // When the SDK is not yet initialised, the app is activated (except in the macOS
                // editor) and login starts from the init callback.
                FB.Init(() =>
                {
                    if (Application.platform != RuntimePlatform.OSXEditor)
                    {
                        FB.ActivateApp();
                    }
                    LogInWithReadPermissions();
                }, OnHideUnity);
            } else
            {
                LogInWithReadPermissions();
            }
        }

        public void PlayAsGuest()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            if (Auth.PlayedGame)
            {
                Analytics.CustomEvent("Tutorial Step 33 - Continue as Guest");
                Auth.ForgetPlayedGame();
                Auth.VisitedHomeScene = true;
            }

            // A missing email or password registers a new guest first, which then logs in from
            // OnRegisterSuccess. Otherwise the stored guest credentials are reused.
            if (string.IsNullOrEmpty(Auth.Email) || string.IsNullOrEmpty(Auth.Password))
            {
                RegisterGuest();
            } else
            {
                LoginGuest();
            }
        }            

        public void LogOut()
        {
            Auth.LogOut();
            TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
        }

        //---- Methods

        public void PreloadData()
        {   
            Debug.Log("START LOADING: " + DateTime.Now.ToString("hh.mm.ss.ffff"));

            LoadingMode();
            // This is the first link of the callback chain Get → CopyDatabase → Initilize +
            // Upgrade → Home scene. Only success callbacks are passed, so a failing step with no
            // way back of its own leaves the loading panel on screen.
            GameController.Instance.Get(OnGetGameSuccess);
        }       

        //---- Callbacks

        void OnGetGameSuccess()
        {
            CatalogController.Instance.CopyDatabase(OnCopyDatabaseSuccess);
        }

        void OnCopyDatabaseSuccess()
        {
            // Initilize runs before Upgrade, and Home loads only after the upgrade reports
            // success.
            CatalogController.Instance.Initilize();
            CatalogController.Instance.Upgrade(OnGetCatalogSuccess);                   
        }

        void OnGetCatalogSuccess()
        {
            TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Home, true);            
        }       

        //---- Facebook methods
        #region Callbacks fro FB pack        
        void FacebookInitCallback()
        {
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                FB.ActivateApp();
            }

            AuthorizeUser();
        }

        void OnHideUnity(bool isGameShown)
        {
            if (isGameShown && Application.platform != RuntimePlatform.OSXEditor)
            {
                FB.ActivateApp();
            }
            // Game time is frozen while the Facebook UI covers the game and resumes when the game
            // is shown again.
            Time.timeScale = isGameShown ? 1 : 0;
        }
        #endregion

        void LogInWithReadPermissions()
        {
            if (FB.IsLoggedIn)
            {
                PreloadData();
            }
            else
            {
                // Only these two read permissions are requested.
                var perms = new System.Collections.Generic.List<string>() { "public_profile", "user_friends" };
                FB.LogInWithReadPermissions(perms, FacebookLogInWithReadPermissionsCallback);
            }
        }

        void FacebookLogInWithReadPermissionsCallback(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                PreloadData();
            }
            else
            {              
                // A cancelled or failed Facebook login reloads the Login scene.
                TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
            }
        }

        //---- Registration & Login

        void RegisterGuest()
        {           
            string url = UrlManager.BuildApiUrl(UrlManager.GuestRegister);
            Debug.Log(url);

            WWWForm form = new WWWForm();
            form.AddField(string.Empty, string.Empty);
            
            // BlockInput stays set for the whole request and is cleared in both the success and
            // the error callback.
            TransitionManager.Instance.BlockInput = true;
            UserController.Instance.Register(url, form, OnRegisterSuccess, OnRegisterError);
        }
       
        /// <summary>
        /// Saves the generated credentials and logs in right away, so a new guest runs register →
        /// login → preload without further input.
        /// </summary>
        void OnRegisterSuccess(string email, string password)
        {
            TransitionManager.Instance.BlockInput = false;
            Auth.Email = email;
            Auth.Password = password;
            
            LoginGuest();
        }

        void OnRegisterError(Error error)
        {
            TransitionManager.Instance.BlockInput = false;
            Debug.Log(error.Message);
            LoginMode();
        }

        void LoginGuest()
        {
            string url = UrlManager.BuildApiUrl(UrlManager.GuestLogin);

            WWWForm form = new WWWForm();
            form.AddField("email", Auth.Email);
            form.AddField("password", Auth.Password);

            TransitionManager.Instance.BlockInput = true;
            UserController.Instance.Login(url, form, OnLoginSuccess, OnLoginError);
        }

        void OnLoginSuccess(long userId, string token)
        {
            TransitionManager.Instance.BlockInput = false;
            // The stored id and token are what AuthorizeUser checks to preload directly the next
            // time this scene opens.
            Auth.UserId = userId;
            Auth.AccessToken = token;

            PreloadData();
        }

        void OnLoginError(Error error)
        {
            TransitionManager.Instance.BlockInput = false;
            Debug.Log(error.Message);
            LoginMode();
        }

        //---- Helpers

        void LoginMode()
        {
            TransitionModePanel.SetActive(false);
            LoginModePanel.SetActive(true);
        }

        void TransitionMode()
        {
            TransitionModePanel.SetActive(true);
            LoginModePanel.SetActive(false);
        }

        /// <summary>
        /// LoadingModePanel is only ever activated here; LoginMode and TransitionMode leave its
        /// state untouched.
        /// </summary>
        void LoadingMode()
        {
            TransitionModePanel.SetActive(false);
            LoginModePanel.SetActive(false);
            LoadingModePanel.SetActive(true);
        }

        static void SetUpLocalNotifications()
        {
            // The Android and iPhone branches are empty; only other platforms log a message.
            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                }
                else
                {
                    Debug.Log("SetUpLocalNotifications. Nothing to do in Editor");
                }
            }
            catch (Exception e)
            {
                Debug.Log("Error in setting up local notifications: " + e.Message);
            }
        }
    }
}
