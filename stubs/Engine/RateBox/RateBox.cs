// Stand-in for the Rate Box plug-in: Show() logs that the rate dialogue would open.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBox
    {
        static RateBox _instance;
        public static RateBox Instance { get { return _instance ?? (_instance = new RateBox()); } }

        public void Show()
        {
            Debug.Log("RateBox: show");
        }
    }
}
