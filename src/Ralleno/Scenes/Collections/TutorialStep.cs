/*
 * Attaches to a tutorial panel. It reports the step to analytics once at Start, and while enabled
 * forwards clicks on its interactable button to Tutorial with the panel's Number.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ralleno.Scenes.Collections
{
    public class TutorialStep : MonoBehaviour
    {
        public int Number;

        public GameObject Iteractable;

        private UnityAction _clickAction;

        private void Start()
        {
            SendAnalyticsEvent(this.Number);
        }

        private void OnEnable()
        {
            if (this.Iteractable != null)
            {
                // The lambda is kept in a field so OnDisable can remove the same delegate. A new
                // lambda there would not match and would not be removed.
                _clickAction = () => OnClick(Number);
                this.Iteractable.GetComponent<Button>().onClick.AddListener(_clickAction);
            }
        }

        private void OnDisable()
        {
            if (this.Iteractable != null && _clickAction != null)
            {
                this.Iteractable.GetComponent<Button>().onClick.RemoveListener(_clickAction);
            }
        }

        private void OnClick(int step)
        {
            Tutorial.Instance.ProccedClick(step);
        }

        private void SendAnalyticsEvent(int step)
        {
            Analytics.CustomEvent("Tutorial Step " + step);
        }
    }
}
