/*
 * One button in a row of sibling multiplier buttons, with at most one active after any click.
 * Clicking an inactive button deactivates and recolors every sibling, activates and recolors
 * itself, sets the order's ActiveMultiplier to Amount and recalculates the order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Managers;

namespace Ralleno.Scenes.Collections
{
    public class Multiplier : MonoBehaviour
    {
        public bool Active;
        public int Amount;
        public Text Title;
        public Text Discount;
        public GameObject Offer;

        void OnEnable()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        public void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

            // Clicking the active button plays the sound and returns without recalculating.
            if (Active)
            {
                return;
            }

            // Every child of the parent, this one included, needs Multiplier and Button
            // components; otherwise GetComponent returns null and the loop throws.
            foreach (Transform element in transform.parent.transform)
            {
                element.GetComponent<Multiplier>().Active = false;

                // Update color for each multiplier
                element.GetComponent<Button>().targetGraphic.GetComponent<Image>().color = Controller.Instance.GetInactiveMultiplierColor(1f);
            }

            Active = true;

            // Update color for selected multiplier
            GetComponent<Button>().targetGraphic.GetComponent<Image>().color = Controller.Instance.GetActiveMultiplierColor(1f);

            var order = Controller.Instance.Order.GetComponent(typeof(Order)) as Order;

            if (order == null)
            {
                return;
            }

            order.ActiveMultiplier = Amount;

            order.Recalculate();
        }

    }
} // namespace
