/*
 * Connects the stage projectors to a scroll view: dragging sets the animator's IsActive flag, and
 * the activation handlers fade the left and right sprite colors. Listeners are added in OnEnable
 * and removed in OnDisable, using ScrollRect when it is assigned and otherwise ScrollRectSE.
 * SwitchColor starts a coroutine that blends every projector on one side from the first one's
 * current color to the target.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ProjectorsController : MonoBehaviour
{
    public ScrollRectAdvanced ScrollRect;
    public ScrollRectAdvancedSE ScrollRectSE;

    public Color ColorPurple;
    public Color ColorBlue;
    public Color ColorAzure;

    /// <summary>
    /// Fraction of the blend covered per second; a value of 2 finishes a switch in about half a
    /// second.
    /// </summary>
    public float ColorSwitchSpeed;

    public List<Projector> Projectors;

    public Animator ProjectorsAnimator;

    private void OnEnable()
    {
        if (ScrollRect != null)
        {
            ScrollRect.OnDragStart.AddListener(OnDragStart);
            ScrollRect.OnDragEnd.AddListener(OnDragEnd);
        }
        else if(ScrollRectSE != null)
        {
            ScrollRectSE.OnDragStart.AddListener(OnDragStart);
            ScrollRectSE.OnDragEnd.AddListener(OnDragEnd);
        }
    }

    private void OnDisable()
    {
        if (ScrollRect != null)
        {
            ScrollRect.OnDragStart.RemoveListener(OnDragStart);
            ScrollRect.OnDragEnd.RemoveListener(OnDragEnd);
        }
        else if(ScrollRectSE != null)
        {
            ScrollRectSE.OnDragStart.RemoveListener(OnDragStart);
            ScrollRectSE.OnDragEnd.RemoveListener(OnDragEnd);
        }
    }

    public void SwitchColor(ProjectorSide side, Color targetColor)
    {
        StartCoroutine(SwitchColorCoroutine(side, targetColor));        
    }

    IEnumerator SwitchColorCoroutine(ProjectorSide side, Color colorEnd)
    {
        // The side must have at least one projector, because the first one supplies the starting
        // color for all of them.
        List<Projector> selectedProjectors = Projectors.Where(x=>x.Side == side).ToList();

        Color colorStart = selectedProjectors[0].Renderer.color;

        float lerp = 0;

        while (lerp < 1)
        {
            lerp += Time.deltaTime * ColorSwitchSpeed;

            // Color.Lerp clamps at 1, so the last frame, where lerp goes past 1, sets exactly the
            // target color.
            Color colorCurrent = Color.Lerp(colorStart, colorEnd, lerp);

            for (int i = 0; i < selectedProjectors.Count(); i++)
            {
                selectedProjectors[i].Renderer.color = colorCurrent;
            }

            yield return null;
        }

        yield break;
    }

    /// <summary>
    /// Only sets the flag; the color changes come from OnProjectorsActivation and
    /// OnProjectorsDeactivation.
    /// </summary>
    public void OnDragStart()
    {
        ProjectorsAnimator.SetBool("IsActive", true);        
    }

    public void OnDragEnd()
    {
        ProjectorsAnimator.SetBool("IsActive", false);        
    }

    /// <summary>
    /// Activation and deactivation swap the blue and azure colors between the two sides.
    /// </summary>
    public void OnProjectorsActivation()
    {
        SwitchColor(ProjectorSide.Left, ColorBlue);
        SwitchColor(ProjectorSide.Right, ColorAzure);
    }

    public void OnProjectorsDeactivation()
    {
        SwitchColor(ProjectorSide.Left, ColorAzure);
        SwitchColor(ProjectorSide.Right, ColorBlue);
    }
}

/// <summary>
/// Serializable, so the Projectors list can be edited in the Unity inspector.
/// </summary>
[System.Serializable()]
public class Projector
{
    public ProjectorSide Side;
    public Transform Holder;
    public SpriteRenderer Renderer;    
}
