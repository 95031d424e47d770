/*
 * One list cell: the scroll list reports which index the cell now shows, and the cell fills its
 * background, image and title from that show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Entities;


public class FashionShowItem : MonoBehaviour {

	public UnityAction<GameObject, int> onIndexChangedAction;
	public Image showImage;
	public Image cellBackground;
	public Text titleText;

	FashionShow fashionShow;

	public void ScrollCellIndex(int idx) {
		if(onIndexChangedAction != null) {
			onIndexChangedAction(this.gameObject, idx);
		}
	}

	public void LoadFashionShow(FashionShow showObject)
	{
		fashionShow = showObject;

		this.cellBackground.color = new Color(15.0f / 255, 18.0f / 255, 22.0f / 255, 0.9f);
		this.showImage.sprite = Resources.Load<Sprite>("Sprites/FashionShow/fashion-showbackground");
		// The title gets two leading spaces as a left inset.
		this.titleText.text = "  " + fashionShow.Title;
	}
}
