/*
 * Lets a UI element be dragged under the pointer and turns the offset from the drag start into the
 * curved-world X and Y bend values.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using VacuumShaders.CurvedWorld;

public class DragCurvedWorld : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Vector2 startingPos;
    public CurvedWorld_Controller CurvedWorldController;
    public void OnBeginDrag(PointerEventData eventData)
    {
        // startingPos is set only on the first drag because nothing resets it, so later drags
        // measure from that first point.
        if (startingPos == Vector2.zero)
        {
            startingPos = eventData.position;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 newPos = eventData.position;
        this.GetComponent<RectTransform>().position = newPos;


        // Each 100 px of offset gives one bend unit, clamped to ±10; a drag 300 px right and 200
        // px up gives Bend_X 2 and Bend_Y -3.
        var moveVec = (eventData.position - startingPos) / 100.0f;
        CurvedWorldController._V_CW_Bend_X = Mathf.Clamp(moveVec.y, -10, 10);
        CurvedWorldController._V_CW_Bend_Y = Mathf.Clamp(-moveVec.x, -10, 10);
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }
}
