/*
 * Spawns one box per slot, plays the open, close and shuffle sequences across all boxes, and
 * passes completion and tap events on to listeners. Multi-step sequences chain through iTween
 * completion callbacks that name methods on this object. Only the last box's tween carries the
 * callback, so each completion event fires once per sequence. The shuffle calls itself round after
 * round through onShuffleComplete, then gathers the boxes and returns them to their own slots,
 * raises ShuffleCompleteEvent and starts springing. While springing is on, Update springs a random
 * unrevealed box after a random gap of frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ralleno.Entities;

public class MBBoxesController : MonoBehaviour
{
    public delegate void ShuffleCompleteHandler();
    public delegate void OpenCompleteHandler();
    public delegate void CloseCompleteHandler();

    public delegate void BoxTappedHandler();

    public event ShuffleCompleteHandler ShuffleCompleteEvent;
    public event OpenCompleteHandler OpenCompleteEvent;
    public event CloseCompleteHandler CloseCompleteEvent;
    public event BoxTappedHandler BoxTappedEvent;

    public MBSlotsContainer SlotsContainer;

    /// <summary>
    /// Starts true; while true, taps are ignored. Nothing in this class clears it, so outside code
    /// must.
    /// </summary>
    public bool IsBusy = true;

    /// <summary>
    /// Set before BoxTappedEvent is raised, because the event carries no arguments and listeners
    /// read the box from here.
    /// </summary>
    public GameObject LastTappedBox;

    /// <summary>
    /// Tween length for the next shuffle round; it shrinks after each round.
    /// </summary>
    private float _shuffleAnimationDuration;

    private int _shufflesRemained;

    /// <summary>
    /// Index i is the box spawned at slot i. Shuffling moves the boxes but never reorders this
    /// list, and the last shuffle step sends each box back to slot i.
    /// </summary>
    private List<GameObject> _boxes;

    private int _nextSpringFrame;
    /// <summary>
    /// -1 turns idle springing off; otherwise it counts the frames since the last spring.
    /// </summary>
    private int _springIdleFrame = -1;

    void Start() {
        // Random.Range with ints excludes the maximum, so the first gap is 50 to 199 frames.
        _nextSpringFrame = Random.Range(MBConstants.BOX_SPRINGING_NEXT_FRAME_MIN, MBConstants.BOX_SPRINGING_NEXT_FRAME_MAX);
    }

    void Update()
    {
        if (_springIdleFrame != -1)
        {
            _springIdleFrame += 1;

            // Uses strict greater-than, so a gap of 50 fires on frame 51, and the counter then
            // restarts from 0.
            if (_springIdleFrame > _nextSpringFrame)
            {
                _springIdleFrame = 0;

                MBBox box = RandomBoxClosedController();

                if (box != null)
                {
                    box.Spring();
                }

                _nextSpringFrame = Random.Range(MBConstants.BOX_SPRINGING_NEXT_FRAME_MIN, MBConstants.BOX_SPRINGING_NEXT_FRAME_MAX);
            }
        }
    }

    /// <summary>
    /// Samples with replacement, up to COLLECTION_ITEMS_COUNT × 5 = 30 tries, so it returns null
    /// when no unrevealed box is hit in time, including when every box is revealed.
    /// </summary>
    private MBBox RandomBoxClosedController()
    {
        MBBox result = null;

        int triesLeft = MBConstants.COLLECTION_ITEMS_COUNT * 5;

        while (result == null && triesLeft > 0)
        {
            triesLeft -= 1;
            int index = Random.Range(0, _boxes.Count);

            GameObject box = _boxes[index];
           
            result = box.GetComponent<MBBox>(); 

            if (result.IsUnclosed)
            {
                return result;
            }

            result = null;
        }

        return null;
    }

    /// <summary>
    /// Old boxes are unsubscribed before being destroyed. Unity destroys them at the end of the
    /// frame, so they may still be visible for this one.
    /// </summary>
    public void ShowBoxes()
    {
        if (_boxes != null)
        {
            foreach (GameObject box in _boxes)
            {
                MBBox boxController = box.GetComponent<MBBox>();
                boxController.TappedEvent -= OnBoxTappedHandler;

                Destroy(box);
            }
        }
        _boxes = new List<GameObject>();

        for (int slot = 0; slot < SlotsContainer.SlotsCount; slot++)
        {            
            GameObject box = SpawnBox();
            box.transform.position = SlotsContainer.PositionForSlot(slot);
            _boxes.Add(box);

            MBBox boxController = box.GetComponent<MBBox>();
            boxController.TappedEvent += OnBoxTappedHandler;
        }
    }

    /// <summary>
    /// Leaves _boxes null, so methods that walk the list without a null check need ShowBoxes to run
    /// first.
    /// </summary>
    public void RemoveBoxes()
    {
        for (int i = 0; i < _boxes.Count; i++)
        {
            GameObject box = _boxes[i];
            Destroy(box);
        }

        _boxes = null;
    }

    public void ApplyRewardForBox(MysteryBox reward, GameObject box)
    {
        MBBox boxController = box.GetComponent<MBBox>();
        boxController.RewardController.ApplyRewardSprite(reward.RewardSprite);
    }

    /// <summary>
    /// A null list or an index past the end is ignored without a message.
    /// </summary>
    public void ApplyRewardForBoxWithIndex(MysteryBox reward, int boxIndex)
    {
        if (_boxes == null) return;

        if (boxIndex <= _boxes.Count - 1)
        {
            GameObject box = _boxes[boxIndex];
            MBBox boxController = box.GetComponent<MBBox>();
            boxController.RewardController.ApplyRewardSprite(reward.RewardSprite);
        }
    }

    /// <summary>
    /// Does no bounds check; the index must refer to an existing box.
    /// </summary>
    public void UncloseBoxWithIndex(int index)
    {
        MBBox box = _boxes[index].GetComponent<MBBox>();
        box.Unclose();
    }

    public void UncloseBox(GameObject box)
    {
        MBBox boxController = box.GetComponent<MBBox>();
        boxController.Unclose();
    }

    public void StartJumpingBox(GameObject box)
    {
        if (box == null) return;

        MBBox boxController = box.GetComponent<MBBox>();
        boxController.StartJumping();


    }

    public void StopJumpingBox(GameObject box)
    {
        if (box == null) return;

        MBBox boxController = box.GetComponent<MBBox>();
        boxController.StopAllTweens();
    }

    /// <summary>
    /// Returns a new clone of the box's Reward, placed at the box's own world position rather than
    /// the reward's; the caller owns the clone.
    /// </summary>
    public GameObject BoxRewardObject(GameObject box)
    {
        MBBox boxController = box.GetComponent<MBBox>();

        GameObject reward = Instantiate(boxController.Reward);

        RectTransform boxRT = box.GetComponent<RectTransform>();
        RectTransform rewardRT = reward.GetComponent<RectTransform>();

        rewardRT.position = boxRT.position;

        return reward;
    }

    public void OpenBoxes()
    {
        PlayOpenCloseAnimation(_boxes, true, MBConstants.BOX_OPEN_CLOSE_DELAY, "onOpenComplete");
    }


    public void CloseBoxes()
    {
        PlayOpenCloseAnimation(_boxes, false, MBConstants.BOX_OPEN_CLOSE_DELAY, "onCloseComplete");
    }

    /// <summary>
    /// Each box starts 0.08 s after the previous one. With six boxes from a 1 s start, the delays
    /// are 1.00 to 1.40 s. The last box starts last and the durations are equal, so its callback
    /// fires last: after opening at 1.40 + 0.5 = 1.90 s, and after closing at 1.40 + 0.2 + 0.3 =
    /// 1.90 s as well.
    /// </summary>
    private void PlayOpenCloseAnimation(List<GameObject> boxes, bool isOpen, float delay, string closure)
    {
        for (int i = 0; i < boxes.Count; i++)
        {
            GameObject box = boxes[i];
            MBBox boxController = box.GetComponent<MBBox>();

            if (i == (boxes.Count - 1) && closure != null)
            {
                if(isOpen)
                {
                    boxController.Open (delay, gameObject, closure);
                } else 
                {
                    boxController.Close (delay, gameObject, closure);                    
                }

            }
            else
            {
                if (isOpen)
                {
                    boxController.Open(delay, null, null);
                }
                else
                {
                    boxController.Close(delay, null, null);
                }
            }

            delay += MBConstants.BOX_OPEN_CLOSE_DELAY_STEP;
        }
    }

    /// <summary>
    /// Must be called to start a shuffle, because it resets both the round counter and the tween
    /// length.
    /// </summary>
    public void DoPlayShuffleAnimation()
    {
        _shufflesRemained = MBConstants.BOX_SHUFFLE_COUNT;
        _shuffleAnimationDuration = MBConstants.BOX_SHUFFLE_INITIAL_ANIMATION_DURATION;

        Shuffle();
    }

    private void Shuffle()
    {
       
        // The count drops before the check, so BOX_SHUFFLE_COUNT = 8 gives seven random rounds
        // followed by the gathering step.
        _shufflesRemained -= 1;

        if (_shufflesRemained == 0)
        {
            // The boxes first gather at the center over 0.3 s. After a 0.5 s delay, each box then
            // bounces back to the position of its own list index.
            Vector3 center = AllBoxesCenter();

            for (int slot = 0; slot < SlotsContainer.SlotsCount; slot++)
            {
                GameObject box = _boxes[slot];

                Hashtable ht = new Hashtable();
                ht.Add("x", center.x);
                ht.Add("y", center.y);
                ht.Add("time", MBConstants.BOX_SHUFFLE_BOXES_CENTERING_IN_DURATION);
                ht.Add("easetype", iTween.EaseType.easeOutBounce);
                iTween.MoveTo(box, ht);

                Vector3 targetPos = SlotsContainer.PositionForSlot(slot);
                ht = new Hashtable();
                ht.Add("x", targetPos.x);
                ht.Add("y", targetPos.y);
                ht.Add("delay", (MBConstants.BOX_SHUFFLE_BOXES_CENTERING_IN_DURATION + 0.2f));
                ht.Add("time", MBConstants.BOX_SHUFFLE_BOXES_CENTERING_IN_DURATION);
                ht.Add("easetype", iTween.EaseType.easeOutBounce);

                if (slot == (SlotsContainer.SlotsCount - 1))
                {
                    ht.Add("oncomplete", "OnShuffleDone");
                    ht.Add("oncompletetarget", gameObject);
                }

                iTween.MoveTo(box, ht);
            }

            return;
        }
       
        // Box i takes the position of a slot other than slot i. That slot is only different from
        // box i's home slot, so the box may end up where it already stands.
        List<Vector3> poses = new List<Vector3>();

        for (int slot = 0; slot < SlotsContainer.SlotsCount; slot++)
        {        
            Vector3 pos = SlotsContainer.PositionForSlot(slot);
            poses.Add(pos);
        }

       
        poses = ShuffleList(poses);

        for (int i = 0; i < SlotsContainer.SlotsCount; i++)
        {
            GameObject box = _boxes[i];
            Vector3 pos = poses[i];

            Hashtable ht = new Hashtable();
            ht.Add("x", pos.x);
            ht.Add("y", pos.y);
            ht.Add("time", _shuffleAnimationDuration);
            ht.Add("easetype", iTween.EaseType.easeInSine);

            if (i == (SlotsContainer.SlotsCount - 1))
            {
                
                ht.Add("oncomplete", "onShuffleComplete");
                ht.Add("oncompletetarget", gameObject);
            }

            iTween.MoveTo(box, ht);
        }

        // Durations run 0.3, 0.27, 0.243 s and so on, so each round is faster than the last.
        _shuffleAnimationDuration *= MBConstants.BOX_SHUFFLE_ANIMATION_DURATION_STEP_MULTIPLIER;
    }

    private void OnShuffleDone()
    {
        if (ShuffleCompleteEvent != null)
        {
            ShuffleCompleteEvent();
        }

        // Springing starts only after listeners have heard that the shuffle is done.
        StartSpringing();
    }

    public void StartSpringing() {
        // Reuses the gap already drawn for the next spring.
        _springIdleFrame = 0;
    }

    /// <summary>
    /// Stops every tween on every box, including jumping, and restores their saved poses.
    /// </summary>
    public void StopSpringing() {
        for (int i = 0; i < _boxes.Count; i++)
        {
            GameObject box = _boxes[i];

            MBBox boxController = box.GetComponent<MBBox>();
            boxController.StopAllTweens();
        }

        _springIdleFrame = -1;
    }

    /// <summary>
    /// Returns the center of the bounding box, not the mean: boxes at x 0, 100 and 300 give 150,
    /// not 133. At least one box must exist.
    /// </summary>
    private Vector3 AllBoxesCenter()
    {
        Bounds bounds = new Bounds(_boxes[0].transform.position, Vector3.zero);

        for (int slot = 1; slot < SlotsContainer.SlotsCount; slot++)
        {
            GameObject box = _boxes[slot];

            Vector3 boxPosition = box.transform.position;
            bounds.Encapsulate(boxPosition);
        }


        return bounds.center;

    }

    /// <summary>
    /// Redraws permutations until no index stays in place. For six slots about 265 of 720
    /// permutations qualify, so it takes about 2.7 draws on average. At least two slots are needed,
    /// since one slot has no such order.
    /// </summary>
    private List<Vector3> ShuffleList(List<Vector3> list)
    {

        List<int> previousEnumeration = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            previousEnumeration.Add(i);
        }

        List<int> shuffledEnumeration = ShuffledList(previousEnumeration);

        while (!NoUnshuffledValues(shuffledEnumeration, previousEnumeration))
        {
            shuffledEnumeration = ShuffledList(previousEnumeration);
        }

        List<Vector3> result = new List<Vector3>();

        for (int i = 0; i < shuffledEnumeration.Count; i++)
        {
            result.Add(list[shuffledEnumeration[i]]);
        }

        return result;
    }

    /// <summary>
    /// Returns true only if every position holds a different value than in the original.
    /// </summary>
    private bool NoUnshuffledValues(List<int> shuffled, List<int> original)
    {
        for (int i = 0; i < shuffled.Count; i++)
        {
            if (shuffled[i] == original[i])
            {
                return false;
            } 
        }

        return true;
    }

    /// <summary>
    /// A Fisher–Yates shuffle on a copy, which leaves the input untouched. Random.Range(i, Count)
    /// picks from i to Count - 1, so every permutation is equally likely.
    /// </summary>
    private List<int> ShuffledList(List<int> list)
    {
        List<int> result = new List<int>();

        for (int i = 0; i < list.Count; i++)
        {
            result.Add(list[i]);
        }

        for (int i = 0; i < result.Count; i++)
        {
            int temp = result[i];
            int randomIndex = Random.Range(i, list.Count);
            result[i] = result[randomIndex];
            result[randomIndex] = temp;
        }

        return result;
    }

    private GameObject SpawnBox()
    {
        // Loads the prefab from Resources on every call.
        GameObject box = Instantiate(Resources.Load("Prefabs/Mystery Box/MBBoxPrefab")) as GameObject;
        RectTransform boxRectTransform = box.GetComponent<RectTransform>();

        boxRectTransform.SetParent(this.transform);

        float scale = 1;
        // Resets the scale after parenting, so the box takes on the parent's scale.
        boxRectTransform.localScale = new Vector3(scale, scale, scale);

        return box;
    }

    /// <summary>
    /// Drops taps on revealed boxes and taps while busy, and records the box only when a tap passes
    /// both checks.
    /// </summary>
    private void OnBoxTappedHandler(GameObject box)
    {
        MBBox boxController = box.GetComponent<MBBox>();
        if (boxController.IsUnclosed == false)
        {
            return;
        }

        if (IsBusy == true)
        {
            return;
        }

        LastTappedBox = box;

        if (BoxTappedEvent != null)
        {
            BoxTappedEvent();
        }
    }

    /// <summary>
    /// Called by name from the iTween callback that OpenBoxes registers, so renaming it breaks the
    /// link.
    /// </summary>
    private void onOpenComplete()
    {
        if (OpenCompleteEvent != null)
        {
            OpenCompleteEvent();
        }
    }

    private void onCloseComplete()
    {
        if (CloseCompleteEvent != null)
        {
            CloseCompleteEvent();
        }
    }

    /// <summary>
    /// Each finished round triggers the next one until the count reaches zero.
    /// </summary>
    private void onShuffleComplete()
    {
        Shuffle();
    }
}
