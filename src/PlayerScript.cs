/*
 * Handles the player's trigger contacts, but only when not boosting and only in the Play state.
 * Touching a Target or Ally collects it. Outside training mode, collecting adds the object's
 * myPoint to the score, shows a floating "+points" label and refills energy. In every mode,
 * collecting restores top speed, flashes the light and disables the object. Any tag other than
 * Ground calls Crash; in training mode an Enemy is first hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;

public class PlayerScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (MoveCamera.Instance.isBoost) { return; }
        if (MoveCamera.Instance.state != MoveCamera.GameState.Play) { return; }

        switch (col.tag)
        {
            case "Target":
            case "Ally":
                // Collecting something during tutorial step 3 advances the tutorial to step 4.
                if(MainScript.Instance.isTutorialMode && MainScript.Instance.tutorialNo == 3)
                {
                    MainScript.Instance.tutorialNo = 4;
                }
                if (!MainScript.Instance.isTrainingMode)
                {
                    // Both Target and Ally objects must carry an AllyScript, because its myPoint
                    // is read here.
                    int allyPoint = col.gameObject.GetComponent<AllyScript>().myPoint;
                    MoveCamera.Instance.point += allyPoint;
                    MoveCamera.Instance.scoreText_Play.text = MoveCamera.Instance.point + "";

                    Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
                    // Moves the label 150 pixels above the player's screen position, then converts
                    // that point into the UI camera's world space.
                    screenPos.y += 150;
                    Vector3 worldPos = MainScript.Instance.UICamera.ScreenToWorldPoint(screenPos);
                    // The position is written on the prefab so that the instance created next
                    // starts there. SetParent with its default argument keeps that world position.
                    MainScript.Instance.pointTextPrefab.transform.localPosition = worldPos;
                    GameObject pointText = Instantiate(MainScript.Instance.pointTextPrefab);
                    pointText.GetComponent<Text>().text = "+ " + allyPoint;
                    pointText.transform.SetParent(MoveCamera.Instance.playPanel.gameObject.transform);
                    pointText.transform.localScale = Vector3.one * 0.6f;
                    // The label rises 4 local units over 0.4 s and falls back over 0.4 s, and the
                    // 0.8 s Destroy matches that total.
                    iTweenExtention.SerialPlay(pointText,
                        new iTweenAction(iTween.MoveBy), iTween.Hash("y", 4, "time", 0.4, "easeType", iTween.EaseType.easeOutQuad, "islocal", true),
                        new iTweenAction(iTween.MoveBy), iTween.Hash("y", -4, "time", 0.4, "easeType", iTween.EaseType.easeInQuad, "islocal", true));
                    Destroy(pointText, 0.8f);

                    //エネルギー回復
                    MoveCamera.Instance.energy = MoveCamera.Instance.maxEnergy;
                }
                MoveCamera.Instance.speed = MoveCamera.Instance.topSpeed;
                if (!MainScript.Instance.isTutorialMode)
                {
                    SoundManager.Instance.PlaySE(SoundManager.Instance.SE_get[Random.Range(0, SoundManager.Instance.SE_get.Length)]);
                }

                MainScript.Instance.ShineLight();
                // The object is disabled rather than destroyed, so it can be enabled and reused
                // later.
                col.gameObject.SetActive(false);
                break;
            case "Ground":
                Debug.Log(col.gameObject.name + "Groundに接触");
                break;
            default:
                if (MainScript.Instance.isTrainingMode)
                {
                    // In training mode an enemy vanishes on contact, but Crash is still called
                    // below.
                    if (col.tag == "Enemy")
                    {
                        col.gameObject.SetActive(false);
                    }
                }
                Debug.Log(col.gameObject.tag + "タグの" + col.gameObject.name + "に接触");
                MoveCamera.Instance.Crash();
                break;
        }
    }
}
