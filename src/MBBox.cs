/*
 * Builds a tappable reward box from four child objects (Top, Reward, Bottom and Back) and animates
 * them with iTween tweens set up through hashtables. Open lifts the top and the reward by fixed
 * offsets, and Close lowers them again, with the top waiting until the reward has dropped. Unclose
 * pulls the box apart, enlarges the reward and then fades the box images through FadeBox. Spring
 * and StartJumping save the box's pose so that StopAllTweens can restore it, and Update ends a
 * spring after a fixed number of frames. OnTap plays a click sound and raises TappedEvent with
 * this box's game object.
 */
using System.Collections;
using UnityEngine;
using Ralleno.Managers;

public class MBBox : MonoBehaviour
{
    public delegate void TappedHandler(GameObject gameObject);

    public event TappedHandler TappedEvent;

    /// <summary>
    /// True until Unclose reveals the box; the boxes controller ignores taps on revealed boxes and
    /// never springs them.
    /// </summary>
    public bool IsUnclosed = true;

    /// <summary>
    /// -1 means the box is not springing; otherwise it counts the frames since Spring began.
    /// </summary>
    private int _springingFrame = -1;

    /// <summary>
    /// Saved by StartJumping and Spring so that StopAllTweens can put the box back; a zero vector
    /// here counts as never saved.
    /// </summary>
    private Vector3 _startPosition;

    private Quaternion _startRotation;

    /// <summary>
    /// Looks the component up on Reward on every access, without caching.
    /// </summary>
    public MBReward RewardController
    {
        get
        {
            return Reward.GetComponent<MBReward>();
        }
    }

    public GameObject Top;
    public GameObject Reward;
    public GameObject Bottom;
    public GameObject Back;

    /// <summary>
    /// The spring is timed in frames, not seconds: 30 frames last about half a second at 60 fps and
    /// longer at lower frame rates.
    /// </summary>
    private void Update()
    {
        if (_springingFrame != -1)
        {
            _springingFrame += 1;

            if (_springingFrame > MBConstants.BOX_SPRINGING_FRAMES_DURATION)
            {
                StopAllTweens();

                _springingFrame = -1;
            }
        }
    }

    /// <summary>
    /// Does no filtering itself; the subscriber decides whether the tap counts.
    /// </summary>
    public void OnTap() {

        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        if (TappedEvent != null)
        {
            TappedEvent(gameObject);
        }
    }

    /// <summary>
    /// Both tweens start after the same delay, but the callback sits on the reward tween, so it
    /// fires after delay + 0.5 s while the 1.5 s elastic top motion is still running. The callback
    /// is a method name that iTween invokes on closureTarget, and it is only attached when both the
    /// target and the name are given.
    /// </summary>
    public void Open(float delay, GameObject closureTarget, string closure)
    {
        Hashtable ht = new Hashtable();
        ht.Add("y", MBConstants.BOX_OPEN_TOP_OFFSET);
        ht.Add("time", MBConstants.BOX_OPEN_TOP_DURATION);
        ht.Add("delay", delay);
        ht.Add("easetype", iTween.EaseType.easeOutElastic);
        iTween.MoveBy(Top, ht);

        ht = new Hashtable();
        ht.Add("y", MBConstants.BOX_OPEN_REWARD_OFFSET);
        ht.Add("time", MBConstants.BOX_OPEN_REWARD_DURATION);
        ht.Add("delay", delay);
        ht.Add("easetype", iTween.EaseType.easeOutBack);
        if (closureTarget != null && closure != null)
        {
            ht.Add("oncomplete", closure);
            ht.Add("oncompletetarget", closureTarget);
        }

        iTween.MoveBy(Reward, ht);
    }

    /// <summary>
    /// MoveBy is relative, so the box only returns to its closed pose if Open ran fully first. The
    /// reward drops over 0.2 s, and the top starts at delay + 0.2 and ends at delay + 0.5. The
    /// callback sits on the top tween, so it marks the end of the whole close.
    /// </summary>
    public void Close(float delay, GameObject closureTarget, string closure)
    {
        Hashtable ht = new Hashtable();
        ht.Add("y", -MBConstants.BOX_OPEN_REWARD_OFFSET);
        ht.Add("time", MBConstants.BOX_CLOSE_REWARD_DURATION);
        ht.Add("delay", delay);
        ht.Add("easetype", iTween.EaseType.easeInBack);
        iTween.MoveBy(Reward, ht);

        ht = new Hashtable();
        ht.Add("y", -MBConstants.BOX_OPEN_TOP_OFFSET);
        ht.Add("time", MBConstants.BOX_CLOSE_TOP_DURATION);
        ht.Add("delay", (delay + MBConstants.BOX_CLOSE_REWARD_DURATION));
        ht.Add("easetype", iTween.EaseType.easeInBack);
        if (closureTarget != null && closure != null)
        {
            ht.Add("oncomplete", closure);
            ht.Add("oncompletetarget", closureTarget);
        }

        iTween.MoveBy(Top, ht);
    }

    /// <summary>
    /// Over 0.3 s the top moves up and the bottom and back move down by the same offset, while
    /// ScaleBy multiplies the reward's scale by 1.2. IsUnclosed is cleared right away, not when the
    /// tweens finish, so further taps are rejected immediately.
    /// </summary>
    public void Unclose()
    {
        Hashtable ht = new Hashtable();
        ht.Add("y", MBConstants.BOX_UNCLOSE_OFFSET);
        ht.Add("time", MBConstants.BOX_UNCLOSE_DURATION);
        ht.Add("easetype", iTween.EaseType.easeInBack);
        iTween.MoveBy(Top, ht);

        ht = new Hashtable();
        ht.Add("y", -MBConstants.BOX_UNCLOSE_OFFSET);
        ht.Add("time", MBConstants.BOX_UNCLOSE_DURATION);
        ht.Add("easetype", iTween.EaseType.easeInBack);

        iTween.MoveBy(Bottom, ht);
        iTween.MoveBy(Back, ht);

        ht = new Hashtable();
        float scale = MBConstants.BOX_UNCLOSE_REWARD_SCALE;
        ht.Add("x", scale);
        ht.Add("y", scale);
        ht.Add("z", scale);
        ht.Add("time", MBConstants.BOX_UNCLOSE_DURATION);
        ht.Add("easetype", iTween.EaseType.easeInBack);
        ht.Add("oncomplete", "FadeBox");
        ht.Add("oncompletetarget", gameObject);
        
        iTween.ScaleBy(Reward, ht);

        IsUnclosed = false;
    }


    /// <summary>
    /// Fades only the three box images to transparent over 0.3 s; the reward stays visible.
    /// </summary>
    public void FadeBox()
    {
        Top.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0.0f, 0.3f, false);
        Bottom.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0.0f, 0.3f, false);
        Back.GetComponent<UnityEngine.UI.Image>().CrossFadeAlpha(0.0f, 0.3f, false);
    }

    /// <summary>
    /// The pingPong loop bounces the box endlessly until StopAllTweens stops it and restores the
    /// saved position.
    /// </summary>
    public void StartJumping()
    {
        RectTransform rt = gameObject.GetComponent<RectTransform>();

        _startPosition = rt.position;
        _startRotation = rt.localRotation;

        Hashtable ht = new Hashtable();
        ht.Add("y", MBConstants.BOX_JUMPING_OFFSET);
        ht.Add("time", MBConstants.BOX_JUMPING_DURATION);
        ht.Add("loopType", "pingPong");
        ht.Add("easetype", iTween.EaseType.easeInSine);
        iTween.MoveBy(gameObject, ht);
    }

    /// <summary>
    /// The guard ignores a new spring while one is still counting. The box is first turned back by
    /// 0.003 × 360 ≈ 1.08°. RotateBy then swings it through 0.006 turns, which is about 2.16°,
    /// every 0.05 s in ping-pong, so it wobbles about ±1.08° around its saved rotation.
    /// </summary>
    public void Spring()
    {
        if (_springingFrame != -1)
        {
            return;
        }

        RectTransform rt = gameObject.GetComponent<RectTransform>();

        Quaternion rot = rt.localRotation;

        _startRotation = rot;
        _startPosition = rt.position;
       
        rot *= Quaternion.Euler(0f, 0f, -MBConstants.BOX_SPRINGING_AMPLITUDE * 360f);

        rt.localRotation = rot;

        Hashtable ht = new Hashtable();
        ht.Add("z", MBConstants.BOX_SPRINGING_AMPLITUDE * 2);
        ht.Add("time", MBConstants.BOX_SPRINGING_DURATION);
        ht.Add("loopType", "pingPong");
        ht.Add("easetype", iTween.EaseType.easeInSine);

        iTween.RotateBy(gameObject, ht);

        // Starting the counter at 0 makes Update end the wobble after
        // BOX_SPRINGING_FRAMES_DURATION frames.
        _springingFrame = 0;
    }

    /// <summary>
    /// Stops the jumping and springing tweens alike. The position is restored only when one was
    /// saved, and the rotation is always restored. The spring counter is reset, so Update stops
    /// counting.
    /// </summary>
    public void StopAllTweens()
    {
        iTween.Stop(gameObject);

        if (_startPosition != Vector3.zero)
        {
            gameObject.GetComponent<RectTransform>().position = _startPosition;
        }

        gameObject.GetComponent<RectTransform>().localRotation = _startRotation;

        _springingFrame = -1;
    }
}
