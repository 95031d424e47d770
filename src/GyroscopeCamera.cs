/*
 * Rotates a camera holder from the device gyroscope while keeping it in a small window around its
 * rest pose. Each frame the unbiased rotation rate, negated on x and y and scaled, is applied.
 * Each Euler angle is then normalized and clamped to within 5 degrees of zero, and roll is forced
 * to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GyroscopeCamera : MonoBehaviour
{
    public Text DebugText;
    public Transform CameraHolder;

    public float DeltaMultiplier = 1f;

    void Start()
    {
        // Basic gyro setup code. Input.gyro.enabled enables gyro events
        if (!SystemInfo.supportsGyroscope)
            Destroy(this);
        
        Input.gyro.enabled = true;
    }

    void Update()
    {
        Vector3 rotationRate = Input.gyro.rotationRateUnbiased;
        Vector3 delta = new Vector3(-rotationRate.x, -rotationRate.y, 0) * DeltaMultiplier;

        CameraHolder.Rotate(delta);
        
        CameraHolder.localEulerAngles = new Vector3(
            ApplyAngleBounds(CameraHolder.localEulerAngles.x),
            ApplyAngleBounds(CameraHolder.localEulerAngles.y),
            0);
    }

    private float ApplyAngleBounds(float angle)
    {
        angle = ClampAngle(angle);
        // Angles under 180 are positive tilts clamped to [0,5]; the rest are negative tilts
        // clamped to [355,360]. Example: 10 becomes 5 and 350 becomes 355.
        if (angle < 180f)
        {
            return Mathf.Clamp(angle, 0, 5);
        }
        else if (angle >= 180f)
        {
            return Mathf.Clamp(angle, 355f, 360f);
        }
        return angle;
    }

    private static float ClampAngle(float angle)
    {
        if (angle < 0)
            return angle + 360 * ((int) (angle / 360 + 1));
        // Example: 370 becomes 370 - 360 * 1 = 10.
        if (angle > 360)
            return angle - 360 * ((int) (angle / 360));
        return angle;
    }

    void OnDestroy()
    {
        // Turns the gyroscope back off when this component is removed, including after the Destroy
        // in Start.
        Input.gyro.enabled = false;
    }
}
