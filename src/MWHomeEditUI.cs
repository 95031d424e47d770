/*
 * Switches the home screen between its default view and its edit view by cross-fading two canvas
 * groups. Callers set `EditMode`, usually through `SetEditMode`, and its setter raises
 * `OnEditModeChangedEvent` only when the value actually changes. This component listens to that
 * event and runs a half-second fade coroutine, and `IsInTransition` blocks new requests from
 * `SetEditMode` while the fade runs. Other components reach the single live instance through
 * `Instance`, and can subscribe to the same event or use the exposed buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MWHomeEditUI : MonoBehaviour
{
    public GameObject ObjectHomeDefaultUI;
    public GameObject ObjectHomeEditUI;

    public CanvasGroup CGHomeDefaultUI;
    public CanvasGroup CGHomeEditUI;
    public CanvasGroup CGStaticUI;

    public bool IsInTransition;

    public Button ButtonReturnItem;
    public Button ButtonSellItem;
    public Button ButtonReturnStoreItem;

    public static MWHomeEditUI Instance { get; private set; }

    [SerializeField]
    private bool _editMode = false;

    public EventBool OnEditModeChangedEvent = new EventBool();

    /// <summary>
    /// Keeps one instance; a later duplicate destroys its whole GameObject and leaves `Instance`
    /// unchanged.
    /// </summary>
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public bool EditMode
    {
        get { return _editMode;}
        set
        {
            // Assigning the current value again does nothing, so no event fires and no fade
            // starts.
            if (_editMode != value)
            {
                _editMode = value;
                // When leaving edit mode, the customization for the active sub-category is deleted
                // before listeners hear of the change.
                if (!value)
                {
                    MWStore.Instance.DeleteCustomization(MWHomeEditScrollViewUI.Instance.ActiveSubCategory, true);
                }
                if (OnEditModeChangedEvent != null)
                {
                    OnEditModeChangedEvent.Invoke(_editMode);
                }
            }
        }
    }

    /// <summary>
    /// Both canvas groups start fully visible and interactive, but the edit object is deactivated,
    /// so only the default view shows.
    /// </summary>
    private void Start ()
    {
        ObjectHomeDefaultUI.SetActive(true);
        SetCanvasGroupImmediateState(CGHomeDefaultUI, true);
        SetCanvasGroupImmediateState(CGHomeEditUI, true);
        ObjectHomeEditUI.SetActive(false);
    }

    private void OnEnable()
    {
        OnEditModeChangedEvent.AddListener(OnEditModeChanged);
    }

    private void OnDisable()
    {
        OnEditModeChangedEvent.RemoveListener(OnEditModeChanged);
    }

    public void SetEditMode(bool editMode)
    {
        // The click sound plays even when the request is then ignored because a fade is still
        // running.
        Ralleno.Managers.SoundManager.Instance.PlaySingle(Ralleno.Managers.SoundManager.Instance.ClickMenuSound);
        if (IsInTransition)
        {
            return;
        }
        EditMode = editMode;
    }

    private void OnEditModeChanged(bool state)
    {
        StartCoroutine(ChangeUIStateCoroutine(state));
    }

    /// <summary>
    /// Fades the two groups over 0.5 seconds, with the edit group's alpha always equal to 1 minus
    /// the default group's alpha. For example, entering edit mode (state true) 0.25 s in gives lerp
    /// 0.5, so both groups sit at 0.5. Both objects stay active and neither group takes input until
    /// the loop ends.
    /// </summary>
    private System.Collections.IEnumerator ChangeUIStateCoroutine(bool state)
    {
        IsInTransition = true;
        ObjectHomeDefaultUI.SetActive(true);
        ObjectHomeEditUI.SetActive(true);
        CGHomeDefaultUI.interactable = false;
        CGHomeDefaultUI.blocksRaycasts = false;
        CGHomeEditUI.interactable = false;
        CGHomeEditUI.blocksRaycasts = false;

        float lerp = 0.0f;

        float duration = 0f;
        float durationMax = 0.5f;

        CGHomeEditUI.alpha = state ? 1f : 0f; 
        CGHomeEditUI.alpha = state ? 0f : 1f; 

        while (duration < durationMax)
        {
            duration = Mathf.Clamp(duration += Time.deltaTime, 0f, durationMax);
            lerp = duration / durationMax;
            CGHomeDefaultUI.alpha = state ? 1.0f - lerp : lerp;

            CGHomeEditUI.alpha = 1.0f - CGHomeDefaultUI.alpha;
            yield return null;
        }

        // Once the fade ends, the groups and objects are snapped to their final states, and only
        // then is `IsInTransition` cleared.
        SetCanvasGroupImmediateState(CGHomeDefaultUI, !state);
        SetCanvasGroupImmediateState(CGHomeEditUI, state);

        ObjectHomeDefaultUI.SetActive(!state);
        ObjectHomeEditUI.SetActive(state);
        IsInTransition = false;
    }

    public void SetCanvasGroupImmediateState(CanvasGroup cg, bool state)
    {
        cg.alpha = state ? 1.0f : 0.0f;
        cg.interactable = state;
        cg.blocksRaycasts = state;
    }
}
