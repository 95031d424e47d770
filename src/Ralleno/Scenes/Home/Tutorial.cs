/*
 * Holds the overlay objects for the tutorial's numbered steps and runs the action behind each
 * step's button. On scene start, Start shows the overlay that matches the saved
 * TutorialManager.Step, so a resumed tutorial lands on the right screen. Step buttons call
 * ProccedClick, which records the step and then, depending on the step, swaps overlays, drives the
 * home edit UI, claims the register sales, reports completion to the server, or loads another
 * scene. HideAllSteps is called before each new overlay is shown, so only one is visible at a
 * time.
 */
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace Ralleno.Scenes.Home
{
    public class Tutorial : MonoBehaviour
    {
        /// <summary>
        /// Awake keeps the first instance and destroys any later duplicate GameObject.
        /// </summary>
        public static Tutorial Instance { get; private set; }               
        /// <summary>
        /// Each field is the overlay for the step it is named after; steps 17 to 21 have no overlay
        /// of their own.
        /// </summary>
        public GameObject Step1;
        public GameObject Step13;
        public GameObject Step14;
        public GameObject Step15;
        public GameObject Step16;
        public GameObject Step22;
        public GameObject Step23;
        public GameObject Step24;
        public GameObject Step25;
        public GameObject Step26;
        public GameObject Step27;
        public GameObject Step28;
        public GameObject Step29;
        public GameObject Step30;
        public GameObject Step31;
        public GameObject Step32;        
        
        void Awake()
        {           
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        void Start()
        {
            if (!UserController.Instance.Tutorial)
                return;

            // The step ranges below are half-open. Steps 1-11 show Step1, 12-14 show Step13, 15-19
            // show Step16 and 21-24 show Step22. Step 20 and steps from 25 on show nothing. For
            // example, resuming at step 18 brings up Step16.
            HideAllSteps();
            if (TutorialManager.Step >= 1 && TutorialManager.Step < 12)
            {  
                Step1.SetActive(true);
            }
            else if (TutorialManager.Step >= 12 && TutorialManager.Step < 15)
            {
                Step13.SetActive(true);
            }
            else if (TutorialManager.Step >= 15 && TutorialManager.Step < 20)
            {
                Step16.SetActive(true);
            }
			else if (TutorialManager.Step >= 21 && 
					 TutorialManager.Step < 25)
            {
                Step22.SetActive(true);
            }
        }

        /// <summary>
        /// Step32 is not hidden here; TutorialStep's step-31 coroutine is what activates it.
        /// </summary>
        public void HideAllSteps()
        {
            Step1.SetActive(false);
            Step13.SetActive(false);
            Step14.SetActive(false);
            Step15.SetActive(false);
            Step16.SetActive(false);
            
            Step22.SetActive(false);
            Step23.SetActive(false);
            Step24.SetActive(false);
            Step25.SetActive(false);
            Step26.SetActive(false);
            Step27.SetActive(false);
            Step28.SetActive(false);
            Step29.SetActive(false);
            Step30.SetActive(false);
            Step31.SetActive(false);
        }

        public void ProccedClick(int step)
        {
            // The step is stored before the action runs, so it is already saved when the action
            // loads another scene.
            TutorialManager.Step = step;            
            CallEventBasedOnStep(step);
        }        

        void CallEventBasedOnStep(int step)
        {
            // Steps whose case is empty (14, 25, 29, 31), and any step not listed, only record the
            // new step number.
            switch (step)
            {
                case 1:// measurements & fit Step 1                    
                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);
                    // The Closet scene is loaded with the step already set to 1.
                    TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Closet, true);
                    break;
                case 13: // Prices Step 2                    
                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
                    HideAllSteps();
                    Step14.SetActive(true);
                    break;
                case 14:// Oder item
                    break;
                case 15:// Collect
                    // Runs the same claim as tapping the badge. The badge's success handler then
                    // shows Step16 if the saved step is still 15.
                    HideAllSteps();
                    if (MWRegisterSalesUI.instance != null)
                    {
                        MWRegisterSalesUI.instance.ClaimCoinBalance();
                    }
                    break;
                case 16:// Stockroom Step 1
                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);
                    TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Collection, true);
                    break;
                case 22:// Stockroom Step 2                    
                    HideAllSteps();
                    Step23.SetActive(true);
                    // Completion is reported to the server at step 22, although the overlays for
                    // steps 23 onward still follow in this session.
                    MWHomeEditUI.Instance.SetEditMode(true);
                    FinishTutorial();
                    break;
                case 23:// Stockroom Step 3
                    HideAllSteps();
                    Step24.SetActive(true);
                    // The next four cases drive the edit scroll view exactly as the player's own
                    // category and subcategory taps would. Each one then shows the overlay for the
                    // following step.
                    MWHomeEditScrollViewUI.Instance.OnCategoryButtonClick((int)HomeSceneCategory.STOCKROOM);
                    break;
                case 24:
                    HideAllSteps();
                    Step25.SetActive(true);
                    MWHomeEditScrollViewUI.Instance.OnSubCategoryButtonClick((int)ItemSubCategory.INVENTORY);
                    break;
                case 25:
                    break;
                case 26:// Stockroom Step 4
                    HideAllSteps();
                    Step27.SetActive(true);
                    MWHomeEditScrollViewUI.Instance.BackToCategories();
                    break;
                case 27:
                    HideAllSteps();
                    Step28.SetActive(true);
                    MWHomeEditScrollViewUI.Instance.OnCategoryButtonClick((int)HomeSceneCategory.FURNITURE);
                    break;
                case 28:// Stockroom Step 5
                    HideAllSteps();
                    Step29.SetActive(true);
                    MWHomeEditScrollViewUI.Instance.OnSubCategoryButtonClick((int)ItemSubCategory.SHELVES);
                    break;
                case 29:
                    break;
                case 30:
                    HideAllSteps();
                    // The modal is closed first, then the furniture purchase is confirmed on the
                    // player's behalf.
                    ModalWindowManager.Instance.Close();
                    MWStockroomActions.Instance.OnFurniturePurchaseConfirm();
                    break;
                case 31:
                    break;
                case 32:// Almost Done Step 2
                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
                    // The last step logs out and returns to the Login scene; the scene-load flag
                    // is false here, unlike the Closet and Collection loads.
                    Auth.LogOut();
                    TransitionManagerExtensions.LoadScene(TransitionManager.Scene.Login, false);
                    break;
            }
        }

        /// <summary>
        /// Sends userId and apiToken as URL variables with a form carrying one empty field. Both
        /// callbacks are empty, so success or failure has no effect on the tutorial.
        /// </summary>
        private static void FinishTutorial()
        {
            Dictionary<string, string> urlVars = new Dictionary<string, string>();
            urlVars.Add("userId", Auth.UserId.ToString());
            urlVars.Add("apiToken", Auth.AccessToken);
            string url = UrlManager.BuildApiUrl(UrlManager.UserTutorial, urlVars);

            WWWForm form = new WWWForm();
            form.AddField(string.Empty, string.Empty);

            UserController.Instance.FinishTutorial(url, form,
                FinishTutorialSuccess, FinishTutorialError);
        }

        private static void FinishTutorialSuccess()
        {
        }

        private static void FinishTutorialError(Error error)
        {
        }
    }
}
