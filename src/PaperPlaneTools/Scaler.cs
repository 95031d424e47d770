/*
 * Shrinks a UI element evenly, every frame and in the editor too, so it fits within a fraction of
 * its parent's rect. It never enlarges the element.
 */
using UnityEngine;

namespace PaperPlaneTools {
    [ExecuteInEditMode()]
    public class Scaler : MonoBehaviour {

        public float
            maxWidth  = 1f,
            maxHeight = 1f;

        void Update() {

            RectTransform myTransform = GetComponent<RectTransform>();
            RectTransform parentTransform = (transform.parent != null) ? transform.parent.GetComponent<RectTransform>() : null;

            float widthScale = 1f;
            float width       = myTransform.rect.width;
            float parentWidth = (parentTransform != null) ? parentTransform.rect.width : 0;
            if (width > 0) {
                // Example: parent width 400, maxWidth 0.5 and own width 400 give 400*0.5/400 =
                // 0.5. With no parent, parentWidth is 0, so the scale drops to 0.
                widthScale = Mathf.Min(1f, parentWidth * maxWidth / width);
            }

            float heightScale = 1f;
            float height       = myTransform.rect.height;
            float parentHeight = (parentTransform != null) ? parentTransform.rect.height : 0;
            if (height > 0) {
                heightScale = Mathf.Min(1f, parentHeight * maxHeight / height);
            }

            // The smaller factor wins so that both axes fit, and z stays at 1.
            float scale = Mathf.Min(widthScale, heightScale);
            transform.localScale = new Vector3(scale, scale, 1);
        }
    }
}
