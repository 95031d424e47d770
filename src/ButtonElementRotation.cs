/*
 * Spins the element's RectTransform about its Z axis every frame while Enabled is true.
 */
using UnityEngine;

public class ButtonElementRotation : ButtonElementAnimation
{
    public float Speed;

    private RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!Enabled) return;
        // Speed is in degrees per second; scaling by deltaTime keeps the spin rate independent of
        // frame rate.
        rectTransform.Rotate(Vector3.forward * Speed * Time.deltaTime);
    }
}
