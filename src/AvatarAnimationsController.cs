/*
 * Plays a random avatar pose when the avatar is pressed while idle. A pointer-down starts a
 * coroutine that waits a quarter second, then sets the Pose integer and fires the NewPose trigger.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class AvatarAnimationsController : MonoBehaviour, IPointerDownHandler, IPointerClickHandler {
    public Animator Animator;
    public int TotalPoses;
    [SerializeField]
    private int m_currentPose = 0;
    private Coroutine m_newPoseRoutine;

    public bool IsIdle {
        // Idle means layer 0 is in the Idle state and is not blending into another state.
        get { return Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !Animator.IsInTransition(0); }
    }

    public void NewPose() {
        if (m_newPoseRoutine != null) StopCoroutine(m_newPoseRoutine);
        m_newPoseRoutine = StartCoroutine(DelayNewPose());
    }

    IEnumerator DelayNewPose() {
        yield return new WaitForSeconds(0.25f);
        if (Animator != null) {
            // The integer Range excludes its upper bound, so TotalPoses 3 yields 1, 2 or 3.
            int pose = UnityEngine.Random.Range(1, TotalPoses + 1);
            m_currentPose = pose;
            Animator.SetInteger("Pose", m_currentPose);
            Animator.SetTrigger("NewPose");
        }
    }

    public void SetAnimatorState(bool state) {
        Animator.enabled = state;
        return;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (IsIdle) {
            NewPose();
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        
    }
}
