/*
 * Keeps the closet's save and snapshot buttons and drives each animator through a State property
 * that writes the integer "State" parameter only when the value changes. ClosetButtons keeps a
 * single instance by destroying later duplicates, and at start hides the save button while showing
 * the snapshot button; SetButtonState is the extension-method form of setting State.
 */
using Ralleno.Common.Enums;
using UnityEngine;

/// <summary>
/// Holds all the Save/Snapshot button info
/// </summary>
[System.Serializable]
public class ClosetButtonInfo
{
    public RectTransform RectTransform;
    public GameObject GameObject;
    public Animator Animator;

    private ButtonState _state;
    public ButtonState State
    {
        get { return _state; }
        set
        {
            // Repeated sets of the same value leave the animator untouched.
            if (_state != value)
            {
                _state = value;
                Animator.SetInteger("State", (int)value);
            }
        }
    }
}

/// <summary>
/// Extension methods to write code cleaner
/// </summary>
public static class ClosetButtonsExtensions
{
    public static void SetButtonState(this ClosetButtonInfo buttonInfo, ButtonState state)
    {
        buttonInfo.State = state;
    }
}

/// <summary>
/// Controls the Closet buttons (save/snapshot) and it's animations
/// </summary>
public class ClosetButtons : MonoBehaviour
{
    public static ClosetButtons Instance { get; private set; }
    public ClosetButtonInfo ButtonSave;
    public ClosetButtonInfo ButtonSnapshot;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        ButtonSave.State = ButtonState.IdleInvisible;
        ButtonSnapshot.State = ButtonState.IdleVisible;
    }
}
