/*
 * Holds the tuning values for the mystery-box animations as static fields, read directly by the
 * box and box-controller code. Times are in seconds, and the springing counts are in frames.
 */
using UnityEngine;


public class MBConstants : MonoBehaviour
{
    /// <summary>
    /// The box controller multiplies this by 5 to cap its random box search at 30 tries.
    /// </summary>
    public static int COLLECTION_ITEMS_COUNT = 6;

    public static float TWEEN_REWARD_TO_TARGET_DELAY = 1;
    public static float TWEEN_REWARD_TO_TARGET_START_SCALE = 0.7f;
    public static float TWEEN_REWARD_TO_TARGET_END_SCALE = 0.7f;
    public static float TWEEN_REWARD_TO_TARGET_DURATION = 0.4f;


    public static float SHARE_POPUP_SHOW_DELAY = 0.2f;

    /// <summary>
    /// Counts the calls to Shuffle, including the final gathering step.
    /// </summary>
    public static int BOX_SHUFFLE_COUNT = 8;
    public static float BOX_SHUFFLE_INITIAL_ANIMATION_DURATION = 0.3f;
    public static float BOX_SHUFFLE_ANIMATION_DURATION_STEP_MULTIPLIER = 0.9f;
    public static float BOX_SHUFFLE_BOXES_CENTERING_IN_DURATION = 0.3f;

    /// <summary>
    /// The idle gap between springs is drawn from 50 to 199 frames, because the maximum is
    /// excluded.
    /// </summary>
    public static int BOX_SPRINGING_NEXT_FRAME_MIN = 50;
    public static int BOX_SPRINGING_NEXT_FRAME_MAX = 200;
    public static int BOX_SPRINGING_FRAMES_DURATION = 30;
    /// <summary>
    /// A fraction of a full turn: 0.003 × 360 ≈ 1.08° each way.
    /// </summary>
    public static float BOX_SPRINGING_AMPLITUDE = 0.003f;
    public static float BOX_SPRINGING_DURATION = 0.05f; 

    /// <summary>
    /// The first box waits 1 s, and each later box waits 0.08 s more.
    /// </summary>
    public static float BOX_OPEN_CLOSE_DELAY = 1;    
    public static float BOX_OPEN_CLOSE_DELAY_STEP = 0.08f;

    public static float BOX_OPEN_TOP_OFFSET = 40;
    public static float BOX_OPEN_TOP_DURATION = 1.5f;

    public static float BOX_CLOSE_TOP_DURATION = 0.3f;

    public static float BOX_OPEN_REWARD_OFFSET = 20;
    public static float BOX_OPEN_REWARD_DURATION = 0.5f;

    public static float BOX_CLOSE_REWARD_DURATION = 0.2f;

    public static float BOX_UNCLOSE_OFFSET = 20;
    public static float BOX_UNCLOSE_DURATION = 0.3f;
    public static float BOX_UNCLOSE_REWARD_SCALE = 1.2f;

    public static float BOX_JUMPING_OFFSET = 10;
    public static float BOX_JUMPING_DURATION = 0.4f;
}
