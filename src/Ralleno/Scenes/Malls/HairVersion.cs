/*
 * One selectable hair version tile in the hair order panel. Its fields are filled by the code that
 * creates it before Start runs; Start then shows the owned label and loads the preview. The
 * preview is a downloaded sprite when a link is set, otherwise a solid color from the hex string,
 * and that color is also the fallback when the download returns no sprite. Clicking hands this
 * tile to the store UI.
 */
using Ralleno.Helpers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Malls
{
    public class HairVersion : MonoBehaviour
    {
        public int Version;
        public string Name;
        public int Price;
        public string Currency;
        public Image PreviewImage;
        public Image BorderImage;
        public string PreviewLink;
        public string PreviewColorHex;
        public GameObject OwnLabel;
        public bool Own = false;

        void Start()
        {
            OwnLabel.SetActive(Own);
            LoadPreview();
        }

        public void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            MWStoreUI.Instance.OnHairOrderSelectVersion(this);
        }


        public void LoadPreview()
        {
            if (!string.IsNullOrEmpty(PreviewLink))
            {
                TextureLoader.Instance.Download(PreviewLink, OnTextureRequestComplete, new Vector2(0.5f,0.5f));
            }
            else if (!string.IsNullOrEmpty(PreviewColorHex))
            {
                PreviewImage.gameObject.SetActive(true);
                ApplyHexColor();
            }
        }

        void OnTextureRequestComplete(Sprite sprite)
        {
            // The callback can arrive after the tile was destroyed; Unity's overloaded null check
            // catches that case.
            if (PreviewImage == null)
                return;

            PreviewImage.gameObject.SetActive(true);

            if (sprite != null)
            {
                PreviewImage.sprite = sprite;
            }
            else if (!string.IsNullOrEmpty(PreviewColorHex))
            {
                ApplyHexColor();
            }
        }
        
        void ApplyHexColor()
        {
            Color color = SpriteHelper.HexToColor(PreviewColorHex);
            PreviewImage.color = color;
        }
    }
}
