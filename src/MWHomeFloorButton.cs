/*
 * Builds the elevator-style floor selector for the home or neighbor store and animates it opening
 * and closing. Start shows the current floor, subscribes to camera background interaction and
 * calls Initialize. Initialize labels one button per owned floor: the current floor's button
 * toggles the panel, and every other button loads that floor's scene. OnFoldClick flips IsFold and
 * starts two coroutines at once. Fold animates the layout spacing and gates raycasts, while
 * SwitchVisibility cross-fades the icon against the panel and roof. IsInTransition rejects further
 * toggles until Fold ends.
 */
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Scenes.Home;
using Ralleno.Scenes.Neighbors;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MWHomeFloorButton : MonoBehaviour
{
    public Button Button;

    public bool IsFold;
    public bool IsInTransition;

    [Header("Settings")]
    public float SpacingFolded;
    /// <summary>
    /// Spacing used while IsFold is false; SpacingFolded is the target when IsFold becomes true.
    /// </summary>
    public float SpacingUnfolded = -134;
    public float FoldAnimationLength = 0.35f;
    public float VisibilityAnimationLength = 0.1f;

    [Header("CanvasGroups")]
    public CanvasGroup CGIcon;
    public CanvasGroup CGPanel;
    public CanvasGroup CGRoof;

    [Header("ElevatorSprites")]
    public Sprite ElevatorClosedLowest;
    public Sprite ElevatorClosedAny;
    public Sprite ElevatorOpenedLowest;
    public Sprite ElevatorOpenedAny;

    public Color ColorOpenedFloor;
    public Color ColorClosedFloor;

    public Text TextCurrectFloor;
    public RectTransform TransformRoof;
    public Button[] ButtonsElevator;
    public VerticalLayoutGroup VerticalLayout;

    private void Awake()
    {
        IsFold = false;
        IsInTransition = false;
    }

    private void Start()
    {
        // The static floor is read from NeighborStore or HomeStore depending on the store mode.
        TextCurrectFloor.text = MWStore.Instance.IsNeighborStore ? NeighborStore.Floor.ToString() : HomeStore.Floor.ToString();

        // MWHomeCameraDrag.Instance must exist by Start; the listener is removed again in
        // OnDestroy.
        MWHomeCameraDrag.Instance.OnBackgroundInteraction.AddListener(OnBackgroundInteraction);

        Initialize();
    }

    protected void OnEnable()
    {
        // The listener is added in OnEnable and removed in OnDisable, so disabling and re-enabling
        // does not add it twice.
        Button.onClick.AddListener(OnFoldClick);
    }

    protected void OnDisable()
    {
        Button.onClick.RemoveListener(OnFoldClick);
    }

    protected void OnDestroy()
    {
        MWHomeCameraDrag.Instance.OnBackgroundInteraction.RemoveListener(OnBackgroundInteraction);
    }

    private void Initialize()
    {
        int floors = MWStore.Instance.IsNeighborStore ?
            NeighborController.Instance.User.Floors :
            UserController.Instance.User.Floors;

        // With one floor, the buttons keep their authored state and no listeners are attached.
        if (floors == 1)
            return;

        for (int i = 0; i < ButtonsElevator.Length; i++)
        {
            // A fresh local for each iteration, so each lambda captures its own floor number.
            int floor = i + 1;

            // Buttons beyond the owned count are hidden. For example, 3 floors and 5 buttons show
            // floors 1 to 3 at indices 0 to 2 and hide indices 3 and 4.
            if (floor <= floors)
            {
                Button button = ButtonsElevator[i];
                Image image = button.GetComponent<Image>();
                Text text = button.GetComponentInChildren<Text>();
                text.text = floor.ToString();

                int currentFloor = MWStore.Instance.IsNeighborStore ? NeighborStore.Floor : HomeStore.Floor;
                if (floor == currentFloor)
                {
                    text.color = ColorOpenedFloor;
                    button.onClick.AddListener(OnFoldClick);
                    // Index 0 uses the Lowest sprite variants, and the other indices use the Any
                    // variants.
                    image.sprite = i == 0 ? ElevatorOpenedLowest : ElevatorOpenedAny;
                }
                else
                {
                    text.color = ColorClosedFloor;
                    button.onClick.AddListener(() =>
                    {
                        OnFloorButtonClick(floor);
                    });
                    image.sprite = i == 0 ? ElevatorClosedLowest : ElevatorClosedAny;
                }

                if (floor == floors)
                {
                    // The roof is reparented onto the top owned floor's button at a fixed anchored
                    // offset.
                    TransformRoof.SetParent(button.GetComponent<RectTransform>());
                    TransformRoof.anchoredPosition = new Vector3(0, 55, 0);
                }
            }
            else
            {
                ButtonsElevator[i].gameObject.SetActive(false);
            }
        }
    }

    protected void OnBackgroundInteraction()
    {
        // While IsFold is true, any background press or drag toggles the selector back.
        if (IsFold)
        {
            OnFoldClick();
        }
    }

    private void OnFoldClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        int floors = MWStore.Instance.IsNeighborStore ? NeighborController.Instance.User.Floors : UserController.Instance.User.Floors;
        // The click sound plays even when the toggle is rejected during a transition or with one
        // floor.
        if (IsInTransition || floors == 1)
            return;

        IsFold = !IsFold;

        // Both coroutines start in the same frame and run side by side.
        StartCoroutine(SwitchVisibility(IsFold));
        StartCoroutine(Fold(IsFold));
    }

    protected IEnumerator Fold(bool state)
    {
        IsInTransition = true;

        // Both groups ignore raycasts for the whole animation.
        CGIcon.blocksRaycasts = false;
        CGPanel.blocksRaycasts = false;

        float lerp = 0;
        float time = 0;

        // true animates from SpacingUnfolded to SpacingFolded, and false animates back.
        float valueStarting = state ? SpacingUnfolded : SpacingFolded;
        float valueTarget = state ? SpacingFolded : SpacingUnfolded;

        while (time < FoldAnimationLength)
        {
            // Clamping time makes the last step land exactly on lerp 1, which also ends the loop.
            time = Mathf.Clamp(time + Time.deltaTime, 0, FoldAnimationLength);
            lerp = time / FoldAnimationLength;

            VerticalLayout.spacing = Mathf.Lerp(valueStarting, valueTarget, lerp);

            yield return null;
        }

        // Afterwards, true lets only the panel take raycasts, and false lets only the icon take
        // them.
        CGIcon.blocksRaycasts = !state;
        CGPanel.blocksRaycasts = state;
        IsInTransition = false;
    }

    protected IEnumerator SwitchVisibility(bool state)
    {
        if (!state)
        {
            // When closing, the fade waits so it ends together with the fold; with the defaults,
            // 0.35 - 0.1 gives a 0.25 s wait and then a 0.1 s fade. When opening, it fades at
            // once.
            yield return new WaitForSeconds(FoldAnimationLength - VisibilityAnimationLength);
        }

        float time = 0;
        float fadeInLerp = 0;
        float fadeOutLerp = 1;

        while (time < VisibilityAnimationLength)
        {
            time = Mathf.Clamp(time + Time.deltaTime, 0, VisibilityAnimationLength);
            fadeInLerp = time / VisibilityAnimationLength;
            fadeOutLerp = 1 - fadeInLerp;

            // true fades the icon out and fades the panel and roof in; false does the reverse.
            CGIcon.alpha = state ? fadeOutLerp : fadeInLerp;
            CGPanel.alpha = state ? fadeInLerp : fadeOutLerp;
            CGRoof.alpha = state ? fadeInLerp : fadeOutLerp;

            yield return null;
        }
    }

    private void OnFloorButtonClick(int floor)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        if (MWStore.Instance.IsNeighborStore)
        {
            // The static floor is set before the load so the reloaded scene reads the new value in
            // its Start.
            NeighborStore.Floor = floor;
            TransitionManager.Scene.NeighborStore.LoadScene(true);
        }
        else
        {
            HomeStore.Floor = floor;
            TransitionManager.Scene.Home.LoadScene(true);
        }
    }
}
