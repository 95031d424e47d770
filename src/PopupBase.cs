/*
 * Base popup that fills the Text components of its children named TextTitle and TextBody, and
 * reports closing through CallbackClosed, which its owner sets.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupBase : MonoBehaviour
{
    public UnityAction<PopupBase> CallbackClosed;

    public void SetTitle(string text)
    {
        var title = ChildWithName ("TextTitle").GetComponent<Text>();
        title.text = text;
    }

    public void SetBody(string text)
    {
        var body = ChildWithName ("TextBody").GetComponent<Text>();
        body.text = text;
    }

    public void Close()
    {
        // Without a callback, Close does nothing; the popup is not destroyed here.
        if (CallbackClosed != null)
        {
            CallbackClosed(this);
        }
    }

    protected GameObject ChildWithName(string name)
    {
        // Searches direct children by name or path; a missing child makes the gameObject access
        // throw.
        return gameObject.transform.Find (name).gameObject;
    }

    protected GameObject ChildWithParentAndName(GameObject parent, string name)
    {
        return parent.transform.Find (name).gameObject;
    }
}
