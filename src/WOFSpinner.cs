/*
 * Spins the prize wheel. StartRotation resets all state and starts a coroutine that turns
 * WheelHolder while the speed rises toward DefaultRotationSpeed. When StopOnAngle has set a
 * non-zero angle and MinimumRotationTime has passed, Wheel is set to that angle. WheelHolder then
 * jumps to 359 degrees and eases back to 0, after which WOFInit.Instance.SpinningEnded is called.
 */
using UnityEngine;
using System.Collections;

public class WOFSpinner : MonoBehaviour
{
    public Transform Wheel;

    public Transform WheelHolder;

    public WOFSpinnerState State;

    public float StopAngle;

    public float RotationTime;

    public float RotationSpeed;

    public float MinimumRotationTime = 3;

    public float DefaultRotationSpeed = 260;

    public enum WOFSpinnerState
    {
        Idle,

        Rotation,

        SlowDown
    }

    private IEnumerator SpinCoroutine()
    {
        while (State == WOFSpinnerState.Rotation)
        {
            RotationTime += Time.deltaTime;

            if (RotationSpeed < DefaultRotationSpeed)
            {
                // Lerping by deltaTime moves the speed toward the default without ever quite
                // reaching it.
                RotationSpeed = Mathf.Lerp(RotationSpeed, DefaultRotationSpeed, Time.deltaTime);
            }

            WheelHolder.Rotate(new Vector3(0, 0, -RotationSpeed * Time.deltaTime * 2));

            // A StopAngle of 0 means no target has been chosen yet, so the spin keeps going until
            // a non-zero angle arrives.
            if (StopAngle != 0 && RotationTime >= MinimumRotationTime)
            {
                State = WOFSpinnerState.SlowDown;
            }
            yield return null;
        }

        Wheel.localEulerAngles = new Vector3(0, 0, StopAngle);
        WheelHolder.localEulerAngles = new Vector3(0, 0, 359);

        // Lerping by deltaTime*2 slows the holder as it nears 0, and the loop ends once z is at or
        // below 1 degree.
        while (WheelHolder.localEulerAngles.z > 1)
        {
            WheelHolder.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(WheelHolder.localEulerAngles.z, 0, Time.deltaTime * 2));
            yield return null;
        }
        State = WOFSpinnerState.Idle;

        WOFInit.Instance.SpinningEnded();
    }

    public void StartRotation()
    {
        State = WOFSpinnerState.Rotation;
        RotationSpeed = 0;
        RotationTime = 0;
        StopAngle = 0;

        StartCoroutine(SpinCoroutine());
    }

    public void StopOnAngle(float angle)
    {
        StopAngle = angle;
    }
}
