/*
 * Counts down to a UTC delivery time every frame. It fills the bar by the elapsed share of
 * DeliveryTimes seconds and prints the remaining time. Once the time has passed, it asks the edit
 * scroll view to refresh its active category.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Home.EditMode
{
    public class DeliveryBar : MonoBehaviour
    {
        public Image BarFiller;
        public Image BarFillerLeftEndCap;
        public Image BarFillerRightEndCap;
        public Text BarText;

        public DateTime DeliveryIn;
        public int DeliveryTimes;

        public float Progress
        {
            set { BarFiller.fillAmount = value; }
        }

        private void Update()
        {
            // DeliveryIn must be in UTC, since it is compared with DateTime.UtcNow.
            if (DateTime.Compare(DeliveryIn, DateTime.UtcNow) < 0)
            {
                MWHomeEditScrollViewUI.Instance.RefreshActiveCategory();
                return;
            }

            TimeSpan timeDifference = DeliveryIn - DateTime.UtcNow;
            var secondsLeft = (float) timeDifference.TotalSeconds;

            // With DeliveryTimes 3600 and 900 seconds left, progress is 0.75.
            var progress = 1.0f - secondsLeft/DeliveryTimes;

            BarFillerRightEndCap.gameObject.SetActive(progress > 0.9); // to make nice rounded corners :-)

            Progress = progress;
            BarText.text = TimeFormatting((int) secondsLeft);
        }

        private string TimeFormatting(int time)
        {
            string timeformat;

            // 3725 seconds shows "1h 2m", 125 shows "2m 5s" and 45 shows "45s"; seconds are
            // dropped whenever hours are shown.
            var hours = time/3600;
            var remainder = time%3600;
            var minutes = remainder/60;
            var seconds = remainder%60;

            if (hours > 0)
            {
                timeformat = string.Format("{0}h {1}m", hours, minutes);
            }
            else if (minutes > 0 && hours == 0)
            {
                timeformat = string.Format("{0}m {1}s", minutes, seconds);
            }
            else
            {
                timeformat = seconds + "s";
            }

            return timeformat;
        }
    }
}
