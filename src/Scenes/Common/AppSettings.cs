/*
 * Settings panel: Start fills the player ID, build and database version labels and paints the
 * sound and music buttons from the current SoundManager flags, red with "Off" or green with "On".
 * Each toggle click flips its SoundManager flag and repaints its button in the same step, so the
 * button always mirrors the flag. Close releases the home store's raycast blocker when one exists
 * and hides the panel. Logout clears the session before loading the login scene. The help and
 * policy buttons open pages outside the game.
 */
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Scenes.Home;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Common
{
    public class AppSettings : MonoBehaviour
    {
        public Text UserIdText;
        public Text BuildVersionText;
        public Text DatabaseVersionText;
        /// <summary>
        /// Each toggle button's own Image carries the red or green sprite and its child Text
        /// carries the label. Both are looked up again, and the sprite reloaded from Resources, on
        /// every repaint.
        /// </summary>
        public Button SoundButton;
        public Button MusicButton;
        public Button CloseButton;

        private void Start()
        {
            // The Player ID label reads Auth.UserId, so the session must be set up before the
            // panel starts.
            UserIdText.text = "Player ID: " + Auth.UserId;
            BuildVersionText.text = "Build Version: " + Application.version;
            DatabaseVersionText.text = "Database: " + CatalogController.Instance.GetDatabaseVersion();

            // Start only reads the flags and never changes them, so the panel shows whatever state
            // SoundManager already holds.
            if (!SoundManager.SoundOn)
            {
                SoundButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Red");
                SoundButton.gameObject.GetComponentInChildren<Text>().text = "Sound Off";
            }
            else
            {
                SoundButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Green");
                SoundButton.gameObject.GetComponentInChildren<Text>().text = "Sound On";
            }

            if (!SoundManager.MusicOn)
            {
                MusicButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Red");
                MusicButton.gameObject.GetComponentInChildren<Text>().text = "Music Off";
            }
            else
            {
                MusicButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Green");
                MusicButton.gameObject.GetComponentInChildren<Text>().text = "Music On";
            }
        }

        private void OnEnable()
        {
            CloseButton.onClick.AddListener(OnClose);
        }

        private void OnDisable()
        {
            CloseButton.onClick.RemoveListener(OnClose);
        }

        public void OnClose()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // HomeStore may not exist outside the home scene, so the blocker is only released when
            // an instance is present.
            if (HomeStore.Instance != null)
            {
                HomeStore.Instance.BlockRaycast.SetActive(false);
            }
            gameObject.SetActive(false);
        }

        public void OnLogOutClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            Auth.LogOut();
            TransitionManager.Scene.Login.LoadScene();
        }

        public void OnSoundClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            // Repaints to the opposite state, then writes the flag: on becomes red "Sound Off",
            // and off becomes green "Sound On".
            if (SoundManager.SoundOn)
            {
                SoundButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Red");
                SoundButton.gameObject.GetComponentInChildren<Text>().text = "Sound Off";
                SoundManager.SoundOn = false;
            }
            else
            {
                SoundButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Green");
                SoundButton.gameObject.GetComponentInChildren<Text>().text = "Sound On";
                SoundManager.SoundOn = true;
            }
        }

        public void OnMusicClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            // Same flip as OnSoundClick, applied to the music button and SoundManager.MusicOn.
            if (SoundManager.MusicOn)
            {
                MusicButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Red");
                MusicButton.gameObject.GetComponentInChildren<Text>().text = "Music Off";
                SoundManager.MusicOn = false;
            }
            else
            {
                MusicButton.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/UI/Common/Buttons/Green");
                MusicButton.gameObject.GetComponentInChildren<Text>().text = "Music On";
                SoundManager.MusicOn = true;
            }
        }

        public void OnHelpAndSupportClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // Opens the help desk page outside the game through Application.OpenURL.
            Application.OpenURL("https://helpdesk.example/servicedesk/customer/portal/1");
        }

        public void OnPrivacyPolicyClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // The privacy and terms handlers follow the same pattern: a click sound, then an
            // external page.
            Application.OpenURL("https://www.gamestudio.example/privacy.html#privacy");
        }

        public void OnTermsOfServiceClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            Application.OpenURL("https://www.gamestudio.example/tos.html#terms");
        }
    }
}
