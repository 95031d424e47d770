/*
 * Attached to each tutorial overlay. Start reports a "Tutorial Step N" analytics event for the
 * overlay's Number. While the overlay is enabled, its Iteractable button forwards clicks to
 * Tutorial.ProccedClick with that Number. Two numbers have timed behaviour: overlay 14 switches to
 * Step15 after three seconds, and overlay 31 leaves edit mode, plays a sound, fades its first two
 * images and later advances to Step32.
 */
using Ralleno.Managers;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ralleno.Scenes.Home
{
    public class TutorialStep : MonoBehaviour
    {
        public int Number; 

        public GameObject Iteractable;
        
        /// <summary>
        /// Only overlay 31 overwrites this, in Start; the fade timing is measured from it.
        /// </summary>
        private float _lastStartTime = -100f;        

        private UnityAction _clickAction;

        void Start()
        {
            SendAnalyticsEvent(Number);

            if (Number == 14)
            {
                // Invoke calls ShowStep15 by name after three seconds, unless this object is
                // disabled or destroyed first.
                Invoke("ShowStep15", 3);
            }

            if (Number == 31)
            {
                MWHomeEditUI.Instance.SetEditMode(false);
                _lastStartTime = Time.time;

				SoundManager.Instance.PlaySingle(SoundManager.Instance.LevelUpSound);
            }            
        }

        void Update()
        {
            if (Number == 31)
            {
                // Color.Lerp clamps t to 0..1. The first two seconds after Start give t below zero
                // and leave the colours unchanged. At 2.5 s, t is 0.5. Because each frame lerps
                // from the current colour, the fade speeds up as t grows.
                float t = (Time.time - _lastStartTime - 2f) / 1f;
                if (t <= 1)
                {
                    Color invisible = new Color(1, 1, 1, 0);
                    transform.GetChild(0).GetComponent<Image>().color = Color.Lerp(transform.GetChild(0).GetComponent<Image>().color, invisible, t);
                    transform.GetChild(1).GetComponent<Image>().color = Color.Lerp(transform.GetChild(1).GetComponent<Image>().color, invisible, t);
                }                
                
                // This runs on every frame for overlay 31, so a new coroutine starts each frame.
                // Each one sets the step to 31 and activates Step32 three seconds after it began.
                StartCoroutine(HideStep31());
            }
        }

        void OnEnable()
        {
            if (Iteractable != null)
            {
                // The lambda is kept in a field so OnDisable can remove the exact delegate that
                // was added.
                _clickAction = () => { OnClick(Number); };
                Iteractable.GetComponent<Button>().onClick.AddListener(_clickAction);
            }            
        } 

        void OnDisable()
        {
            if (Iteractable != null && _clickAction != null)
            {
                Iteractable.GetComponent<Button>().onClick.RemoveListener(_clickAction);
            }
        }

        private static void OnClick(int step)
        {
            Tutorial.Instance.ProccedClick(step);
        }        

        void ShowStep15()
        {
            Tutorial.Instance.HideAllSteps();
            Tutorial.Instance.Step15.SetActive(true);
            if (MWRegisterSalesUI.instance != null)
            {
                // The badge was hidden by MWRegisterSalesUI.Init before step 14; showing it here
                // lets the player collect at step 15.
                MWRegisterSalesUI.instance.transform.gameObject.SetActive(true);
            }            
        }

        static IEnumerator HideStep31()
        {
            yield return new WaitForSeconds(3);
            TutorialManager.Step = 31;
            Tutorial.Instance.Step32.SetActive(true);
        }

        void SendAnalyticsEvent(int step)
        {
            Analytics.CustomEvent("Tutorial Step " + step);
        }
    }
}
