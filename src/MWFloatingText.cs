/*
 * Animates a short-lived UI popup: elapsed lifetime becomes a progress value that drives the
 * scale, vertical offset and opacity curves, and the object destroys itself once LifetimeMax
 * seconds have passed. Calling SetPosition before the first frame lets Start record the spawned
 * height as the base of the vertical motion.
 */
using UnityEngine;

public class MWFloatingText : MonoBehaviour
{
    [SerializeField]
    RectTransform _rTransform;
    [SerializeField]
    CanvasGroup _canvasGroup;

    public AnimationCurve CurveScale;
    public AnimationCurve CurveMotionY;
    public AnimationCurve CurveAlpha;

    [SerializeField]
    float _startingPositionY;
    public float MotionYDirection = 1;

    public float LifeTime = 0f;
    public float LifetimeMax = 2f;

    private void Start()
    {
        _startingPositionY = _rTransform.position.y;
    }

    private void Update()
    {
        LifeTime += Time.deltaTime;

        if (LifeTime > LifetimeMax)
        {
            Destroy(this.gameObject);
        }

        // Progress through the lifetime: 0.5 s of a 2 s lifetime gives 0.25. On the last frame it
        // is slightly above 1, because Destroy only takes effect after this frame's updates.
        float lerp = LifeTime / LifetimeMax;

        HandleScale(lerp);
        HandleMotion(lerp);
        HandleAlpha(lerp);
    }

    void HandleScale(float lerp)
    {
        // The curve adds to a base of 0.5, so a curve value of 0.5 gives full size 1.
        var scaleAmount = 0.5f + CurveScale.Evaluate(lerp);
        _rTransform.localScale = new Vector3(scaleAmount, scaleAmount, 1);
    }

    void HandleMotion(float lerp)
    {
        _rTransform.position = new Vector3(_rTransform.position.x, 
            _startingPositionY + CurveMotionY.Evaluate(lerp) * MotionYDirection, 
            _rTransform.position.z);

        _rTransform.localPosition = new Vector3(_rTransform.localPosition.x,
            _rTransform.localPosition.y, 0);
    }

    void HandleAlpha(float lerp)
    {
        _canvasGroup.alpha = CurveAlpha.Evaluate(lerp);
    }

    public void SetPosition(RectTransform parent, Vector2 sourcePosition)
    {
        _rTransform.SetParent(parent);
        _rTransform.localScale = Vector3.one / 2f;
        _rTransform.position = sourcePosition;
    }
}
