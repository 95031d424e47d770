// The Gifts scene: today's free gifts in one row (wide screens) or in rows (4:3 screens).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The controller gets two containers, one for each layout. Each container gets its own
        /// list of three slots, built the same way.
        /// </summary>
        [Scene("Gifts")]
        static void Gifts()
        {
            Camera();
            var canvas = Build.Add<Canvas>("Canvas").transform;
            var controller = canvas.gameObject.AddComponent<MWGiftsController>();
            controller.GiftsContainerSingleRow = Build.Object("GiftsSingleRow", canvas);
            controller.GiftsContainerMultipleRows = Build.Object("GiftsMultipleRows", canvas);
            controller.GiftsSingleRow = GiftSlots(controller.GiftsContainerSingleRow.transform);
            controller.GiftsMultipleRows = GiftSlots(controller.GiftsContainerMultipleRows.transform);
            BackToHome(canvas);
        }

        static List<MWGiftItem> GiftSlots(Transform parent)
        {
            // Range(1, 3) names the slots Gift1 to Gift3. ToList runs the deferred Select at once,
            // so each slot is created exactly once, here, and not again on every enumeration.
            return Enumerable.Range(1, 3).Select(i =>
            {
                var gift = Build.Add<MWGiftItem>("Gift" + i, parent);
                gift.TitleText = Build.Text("Title", gift.transform);
                gift.ItemImage = Build.Image("ItemImage", gift.transform);
                gift.LoaderImage = Build.Image("Loader", gift.transform);
                // A Filled image draws only the part given by its fillAmount. This is what lets
                // the loader show progress.
                gift.LoaderImage.type = Image.Type.Filled;
                // The Send button is wired to the slot's own OnGiveGiftClick, so each of the three
                // buttons acts on its own slot.
                Build.Button("ButtonGive", gift.transform, "Send", gift.OnGiveGiftClick);
                return gift;
            }).ToList();
        }
    }
}
