/*
 * Deactivates its own GameObject, and with it all children, from Awake.
 */
using UnityEngine;

public class MWEditorOnly : MonoBehaviour {

	public void Awake () {
		gameObject.SetActive(false);
	}
}
