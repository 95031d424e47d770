/*
 * Wires a Unity button so a click plays the menu click sound and then loads its target scene
 * through the extension method, choosing the second argument by which scene is targeted.
 */
using UnityEngine;
using UnityEngine.UI;
using Ralleno.Managers;

[RequireComponent(typeof(Button))]
public class TransitionButton : MonoBehaviour {
	public TransitionManager.Scene TargetScene;

	private Button _button;

	private void Awake() {
		_button = GetComponent<Button>();
	}

	/// <summary>
	/// Pairing this with the removal in OnDisable keeps exactly one listener across enable cycles,
	/// so a re-enabled button never fires twice per click.
	/// </summary>
	private void OnEnable() {
		_button.onClick.AddListener(OnClick);
	}

	private void OnDisable() {
		_button.onClick.RemoveListener(OnClick);
	}

	private void OnClick() {
		SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);

        // Any scene not listed here falls to the false branch, including new enum values.
        if (TargetScene == TransitionManager.Scene.Home 
        || TargetScene == TransitionManager.Scene.Closet 
        || TargetScene == TransitionManager.Scene.WheelOfFashion
        || TargetScene == TransitionManager.Scene.MysteryBox
        || TargetScene == TransitionManager.Scene.Mall
        || TargetScene == TransitionManager.Scene.Store
        || TargetScene == TransitionManager.Scene.MallStore
        || TargetScene == TransitionManager.Scene.Collection
        || TargetScene == TransitionManager.Scene.Gifts)
			TransitionManagerExtensions.LoadScene(TargetScene, true);
		else
        	TransitionManagerExtensions.LoadScene(TargetScene, false);
	}
}
