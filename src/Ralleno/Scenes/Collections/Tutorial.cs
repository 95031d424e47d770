/*
 * Runs tutorial steps 17 to 21 of the collections scene, each shown as its own panel object. A
 * TutorialStep button reports its number here; that number is stored in TutorialManager, and the
 * matching case shows the next panel and acts on the order panel. Step 20 places an instant order,
 * and Order's success handler shows Step21 because the stored step is then 20. A static Instance
 * lets step components and Order reach this object.
 */
using System.Linq;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Collections
{
    public class Tutorial : MonoBehaviour
    {
        public GameObject Step17;
        public GameObject Step18;
        public GameObject Step19;
        public GameObject Step20;
        public GameObject Step21;

        public static Tutorial Instance { get; private set; }

        /// <summary>
        /// Keeps one Instance, and any later copy destroys its own GameObject.
        /// </summary>
        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
            }
            else
            {
                Instance = this;
            }
        }

        /// <summary>
        /// Outside the tutorial the panels are left as they are. Inside it, all are hidden, and
        /// Step17 is shown when the stored step is 16 to 19.
        /// </summary>
        private void Start()
        {
            if (!UserController.Instance.Tutorial)
                return;

            HideAllSteps();

            if (TutorialManager.Step >= 16 && TutorialManager.Step < 20)
            {
                Step17.SetActive(true);
            }
        }

        private void HideAllSteps()
        {
            Step17.SetActive(false);
            Step18.SetActive(false);
            Step19.SetActive(false);
            Step20.SetActive(false);
            Step21.SetActive(false);
        }

        /// <summary>
        /// The step is stored before dispatching, so Order's success check sees the current value.
        /// </summary>
        public void ProccedClick(int step)
        {
            TutorialManager.Step = step;

            CallEventBasedOnStep(step);
        }

        private void CallEventBasedOnStep(int step)
        {
            switch (step)
            {
                case 17:

                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

                    HideAllSteps();
                    Step18.SetActive(true);

                    // Opens the order panel for the first collection in the current pool, but only
                    // when that collection has ForceUnlock set.
                    var collection = Controller.Instance.CurrentPool.FirstOrDefault();

                    if (collection != null && collection.ForceUnlock)
                    {
                        Controller.Instance.ShowOrder();

                        var orderController = Controller.Instance.Order.GetComponent(typeof (Order)) as Order;

                        if (orderController != null)
                        {
                            orderController.Collection = collection;
                        }
                    }
                    break;

                case 18:

                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

                    HideAllSteps();
                    Step19.SetActive(true);

                    break;

                case 19:

                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

                    HideAllSteps();
                    Step20.SetActive(true);

                    var order = Controller.Instance.Order.transform.GetComponent<Order>();
                    var multipliers = order.Multipliers;

                    // Clicks the third multiplier button. This relies on DeliveryTimes having at
                    // least three entries, in the order the buttons were created.
                    var multiplier = multipliers.transform.GetChild(2).gameObject.GetComponent<Multiplier>();
                    multiplier.OnClick();

                    break;

                case 20:

                    SoundManager.Instance.PlaySingle(SoundManager.Instance.OrderItemSound);

                    HideAllSteps();

                    var orderObject = Controller.Instance.Order.GetComponent(typeof(Order)) as Order;

                    if (orderObject != null)
                    {
                        // Orders instantly, which skips the confirmation modal and the coin and
                        // credit checks.
                        orderObject.MakeOrder(true);
                    }

                    break;

                case 21:

                    SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);

                    TransitionManager.Scene.Home.LoadScene(true);

                    break;
            }
        }
    }
}
