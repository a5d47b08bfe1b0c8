/*
 * Gives press feedback by tweening this object's scale with iTween to 0.9 on pointer down and back
 * to 1 on release, each over 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash(
            "scale", Vector3.one * 0.9f,
            "time", 0.2f));
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "time", 0.2f));
    }
}
