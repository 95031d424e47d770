/*
 * Tab-bar entry that tints the first Button on it or its children white when its tab is active and
 * gray when inactive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Malls
{
    public class MallsTabbarItem : MonoBehaviour
    {
        public void OnTabActive()
        {
            ChangeNormalColorTo(Color.white);
        }

        public void OnTabInactive()
        {
            ChangeNormalColorTo(Color.gray);
        }

        private void ChangeNormalColorTo(Color color)
        {
            Button button = gameObject.GetComponentInChildren<Button>();
            // ColorBlock is a struct, so it is copied, edited and assigned back.
            ColorBlock colors = button.colors;
            colors.normalColor = color;
            button.colors = colors;
        }
    }
}
