/*
 * Handles the stage-select label. Pressing shrinks and tints it, and dragging slides it sideways;
 * past a threshold the drag asks MoveCamera to switch stage. A tap either opens the tutorial
 * panels or starts the game. isSwipe, set by a drag that switched stage and cleared when a drag
 * begins or ends, keeps one drag from switching twice and stops a click from acting. touchDownPos,
 * recorded on pointer down, lets the click handler ignore presses that moved sideways.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SwipeSelectStage : MonoBehaviour
,IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{

    public GameObject textObj;
    [ReadOnly]
    public bool isSwipe = false;
    [ReadOnly]
    public bool isPointerDown = false;
    private Vector2 startingPos;
    private Vector2 touchDownPos;

    [SerializeField]
    private AnimationCurve curve;

    public void OnBeginDrag(PointerEventData eventData)
    {
        isSwipe = false;
        this.startingPos = eventData.position;

    }

    public void OnDrag(PointerEventData eventData)
    {
        if (textObj == null) { return; }
        if (!isSwipe)
        {
            // Offset from the drag start; only x is applied to the label, so it slides
            // horizontally.
            Vector2 newPos = eventData.position - startingPos;
            Vector2 targetPos = newPos;
            targetPos.y = 0.0f;
            textObj.transform.localPosition = targetPos;

            // The threshold is one twentieth of the screen width, 54 px on a 1080-wide screen; a
            // drag to the right calls SelectStage(false) and a drag to the left calls
            // SelectStage(true).
            if (newPos.x > Screen.width / 20.0f)
            {
                MoveCamera.Instance.SelectStage(false);
                isSwipe = true;
            }

            if (newPos.x < -(Screen.width / 20.0f))
            {
                MoveCamera.Instance.SelectStage(true);
                isSwipe = true;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        touchDownPos = eventData.position;

        this.isPointerDown = true;
        if (textObj != null)
        {
            // Color takes 0 to 1 components, so the 255, 220 and 150 byte values are divided by
            // 255 to give a warm tint.
            textObj.GetComponent<Text>().color = new Color(255 / 255.0f, 220 / 255.0f, 150 / 255.0f);
            iTween.ScaleTo(textObj, iTween.Hash(
                "scale", Vector3.one * 0.7f,
                "time", 0.4f));
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.isPointerDown = false;
        if (textObj != null)
        {
            textObj.GetComponent<Text>().color = Color.white;
            // Release settles the label at scale 0.78, not 1, and tweens it back to its local
            // origin after any slide.
            iTween.ScaleTo(textObj, iTween.Hash(
                "scale", Vector3.one * 0.78f,
                "time", 0.4f));

            iTween.MoveTo(textObj, iTween.Hash(
                "position", Vector3.zero,
                "time", 0.4f, "islocal", true));
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        //触る場所の移動差 が10より大きければ、移動で画面移動中と判定
        if (Mathf.Abs((eventData.position - touchDownPos).x) > 10f) return;

        if (!isSwipe)
        {
            // In tutorial mode a tap plays the select sound, swaps the title panel for the
            // tutorial and select-control panels, and starts looping ping-pong tweens on the
            // finger, phone and bird guides.
            if (MainScript.Instance.isTutorialMode)
            {
                SoundManager.Instance.PlaySE(SoundManager.Instance.SE_stageSelect);
                MoveCamera.Instance.titlePanel.SetActive(false);
                MoveCamera.Instance.tutorialPanel.SetActive(true);
                MoveCamera.Instance.selectControlPanel.SetActive(true);

                MoveCamera.Instance.tutorialPhone.SetActive(false);
                MoveCamera.Instance.tutorialFinger.SetActive(false);
                MoveCamera.Instance.tutorialFinger.SetActive(false);

                iTween.MoveBy(MoveCamera.Instance.selectControlFinger, iTween.Hash("x",-1, "easeType", iTween.EaseType.easeInOutQuad, "loopType", iTween.LoopType.pingPong, "Time",1.5, "islocal", true));
                iTween.RotateTo(MoveCamera.Instance.selectControlPhone, iTween.Hash("z", 10, "easeType", iTween.EaseType.easeInOutQuad, "loopType", iTween.LoopType.pingPong, "Time", 1.5, "islocal", true));
                iTween.MoveBy(MoveCamera.Instance.selectControlBird, iTween.Hash("x", -1, "easeType", iTween.EaseType.easeInOutQuad, "loopType", iTween.LoopType.pingPong, "Time", 1.5, "islocal", true));

            }
            else
            {
                // Otherwise the game starts only if the player level reaches startStageNo or debug
                // mode is on.
                if (MoveCamera.Instance.playerLevel >= MainScript.Instance.startStageNo || DebugManager.Instance.isDebug)
                {
                    MoveCamera.Instance.StartGame();
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Clearing the flag here lets the next drag switch stage again.
        isSwipe = false;

    }
}
