/*
 * Gathers app-wide helpers: quitting, opening links, back-key handling, sharing, UI hit tests, and
 * static coroutines that fade the camera, sky, fog, light, emission, UI and time scale. Update
 * maps an Escape or left-arrow release onto MoveCamera's current GameState to close a panel,
 * toggle pause, retry or offer to quit. GetLinkText fills MainScript's two link strings, and Share
 * appends them, so sharing before the download finishes sends whatever those fields held. Most
 * fades step on unscaled time, but their initial waits use WaitForSeconds, which is scaled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SocialConnector;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class SystemManager : SingletonMonoBehaviour<SystemManager>
{
    public GameObject QuitAppPopUp;

    public void QuitApp()
    {
        AdManager.Instance.HideBanner();
        Application.Quit();
    }

    public void OpenQuitAppPanel(bool open)
    {
        // Returns silently when no popup is assigned. Otherwise the popup's parent is shown or
        // hidden, together with the ad banner.
        if (QuitAppPopUp == null) { return; }
        if (open)
        {
            QuitAppPopUp.transform.parent.gameObject.SetActive(true);
            AdManager.Instance.ShowBanner();
        }
        else
        {
            QuitAppPopUp.transform.parent.gameObject.SetActive(false);
            AdManager.Instance.HideBanner();
        }
    }

    public void OpenStore(bool _fromBtn)
    {
        // The reviewed flag is stored first on both paths. The two analytics labels differ only by
        // a "from Button" suffix, which is appended with no separating space.
        PlayerPrefsEx.SetBool("IS_REVIEWED_USER", true);
        if (_fromBtn)
        {
            AnalyticsManager.Instance.SendAnalytics("Review", "Lv." + MoveCamera.Instance.playerLevel + "from Button", "true",1);
        }
        else
        {
            AnalyticsManager.Instance.SendAnalytics("Review", "Lv." + MoveCamera.Instance.playerLevel, "true",1);
        }
        
        Application.OpenURL("https://play.google.com/store/apps/details?id=net.mivanix.whitetrip");
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("https://studio.example/info/privacy");
    }

    public void OpenTrade()
    {
        Application.OpenURL("https://studio.example/info/trade");
    }

    void Update()
    {
        // The Escape key is the Android back button; the arrow key does the same, both on release.
        if (Input.GetKeyUp(KeyCode.Escape) ||
            Input.GetKeyUp(KeyCode.LeftArrow))
        {
            switch (MoveCamera.Instance.state)
            {
                // In the Ready state, the back key calls OpenSetting or OpenStatus for whichever
                // of those panels is open, checking settings first. It offers to quit only when
                // neither panel is open.
                case MoveCamera.GameState.Ready:
                    if (MoveCamera.Instance.settingPanel.activeSelf)
                    {
                        MainScript.Instance.OpenSetting();
                    }
                    else if (MoveCamera.Instance.statusPanel.activeSelf)
                    {
                        MainScript.Instance.OpenStatus();
                    }
                    else
                    {
                        OpenQuitAppPanel(true);
                    }
                    break;
                // In Play the back key pauses the game, and in Pause it resumes.
                case MoveCamera.GameState.Play:
                    MoveCamera.Instance.Pause(true);
                    break;
                case MoveCamera.GameState.Pause:
                    MoveCamera.Instance.Pause(false);
                    break;
                // The Chance state ignores the key.
                case MoveCamera.GameState.Chance:
                    break;
                case MoveCamera.GameState.Finish:
                    // In the Finish state, the back key retries only while the replay button is
                    // visible.
                    if (MoveCamera.Instance.resultReplayBtn.activeSelf)
                    {
                        MainScript.Instance.Retry();
                    }
                    break;
            }
        }
    }

    public IEnumerator GetLinkText()
    {
        //ネットがつながっているかをチェック
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield break;
        }

        // The two downloads run one after the other, and each field is written only after its own
        // request has completed.
        WWW storeLinkWWW = new WWW("https://studio.example/whitetrip/storeLinkText.html");
        yield return storeLinkWWW;
        MainScript.Instance.storeLinkText = storeLinkWWW.text;
        WWW vineLinkWWW = new WWW("https://studio.example/whitetrip/vineLinkText.html");
        yield return vineLinkWWW;
        MainScript.Instance.vineLinkText = vineLinkWWW.text;
    }

    public void Share(string _text)
    {
        // Joins the text and both links with single spaces.
        SocialConnector.SocialConnector.Share(_text + " " + MainScript.Instance.storeLinkText + " " + MainScript.Instance.vineLinkText);
    }

    public static bool IsHitUI()
    {
        // Raycasts all UI under the current mouse position and reports whether anything was hit,
        // so callers can tell UI taps apart from scene taps.
        PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    //EmissionColorを設定。Hexカラーコード
    public static void SetEmissionColor(GameObject _obj, string _hex ,float _power)
    {
        // Applies the same colour, multiplied by _power, to every material on the renderer. The
        // input is an HTML colour string such as "#FF8800". If parsing fails, the colour stays all
        // zeros, which gives black emission.
        Renderer renderer = _obj.GetComponent<Renderer>();
        renderer.material.EnableKeyword("_EMISSION");
        Color _emissionColor = new Color();
        ColorUtility.TryParseHtmlString(_hex, out _emissionColor);
        for (int i = 0; i < renderer.materials.Length; ++i)
        {
            renderer.materials[i].SetColor("_EmissionColor", _emissionColor * _power);
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Clamps an angle into the arc that runs from min to max, after wrapping all three values
        // into 0 to 360. Each pass folds any value above 180 down by 180 and flips the comparison
        // once for each fold. The first pass raises out-of-range angles to min, and the second
        // lowers them to max.
        angle = Mathf.Repeat(angle, 360);
        min = Mathf.Repeat(min, 360);
        max = Mathf.Repeat(max, 360);
        bool inverse = false;
        float tmin = min;
        float tangle = angle;
        if (min > 180)
        {
            inverse = !inverse;
            tmin -= 180;
        }
        if (angle > 180)
        {
            inverse = !inverse;
            tangle -= 180;
        }
        bool result = !inverse ? tangle > tmin : tangle < tmin;
        if (!result)
            angle = min;

        // Example: angle 90, min 300, max 60. In pass one, min folds to 120 with one flip, so 90 <
        // 120 counts as in range and 90 stays. In pass two nothing folds, 90 < 60 fails, and the
        // method returns 60.
        inverse = false;
        tangle = angle;
        float tmax = max;
        if (angle > 180)
        {
            inverse = !inverse;
            tangle -= 180;
        }
        if (max > 180)
        {
            inverse = !inverse;
            tmax -= 180;
        }

        result = !inverse ? tangle < tmax : tangle > tmax;
        if (!result)
            angle = max;
        return angle;
    }

    //カメラを滑らかに回転させる
    public static void SmoothLookAt(Transform target, Transform self, float smooth)
    {
        // Slerp by deltaTime*smooth covers a fixed fraction of the remaining rotation each frame,
        // so the turn eases in without a fixed end time. The target and self positions must differ
        // for LookRotation to give a direction.
        Quaternion lookAtQuaternion = Quaternion.LookRotation(target.position - self.position);
        self.rotation = Quaternion.Slerp(self.rotation, lookAtQuaternion, Time.deltaTime * smooth);
    }

    public static void SmoothLookAtUnscale(Transform target, Transform self, float smooth)
    {
        // Same as SmoothLookAt but on unscaled time, so it keeps turning while timeScale is 0.
        Quaternion lookAtQuaternion = Quaternion.LookRotation(target.position - self.position);
        self.rotation = Quaternion.Slerp(self.rotation, lookAtQuaternion, Time.unscaledDeltaTime * smooth);
    }

    //言語によって文字変更
    public string StringLocalizeText(string en, string jp)
    {
        // English is the fallback for any stored language other than "JP", including when nothing
        // has been saved.
        string _str = en;
        switch (PlayerPrefs.GetString("LANGUAGE"))
        {
            case "JP":
                _str = jp;
                break;
            case "EN":
                _str = en;
                break;
        }
        return _str;
    }

    //カメラのFOV値を変更
    public static IEnumerator FadeCameraFOV(float _from, float _to, float fadeTime)
    {
        var time = 0.0f;
        // The loop can exit with the last interpolated value short of the end, so the assignment
        // after it sets _to exactly. The sky, fog, light and UI fades below follow the same
        // pattern.
        while (time <= fadeTime)
        {
            Camera.main.fieldOfView = Mathf.Lerp(_from, _to, time / fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        Camera.main.fieldOfView = _to;
    }

    public static IEnumerator FadeSkyTopColor(Color _from, Color _to, float waitTime ,float fadeTime)
    {
        // WaitForSeconds is scaled, so this delay stalls while timeScale is 0, even though the
        // fade itself counts unscaled time.
        yield return new WaitForSeconds(waitTime);

        var time = 0.0f;

        while (time <= fadeTime)
        {
            Color color = Color.Lerp(_from, _to, time / fadeTime);
            // Only _Color1 changes here, whereas FadeSkyBottomColor writes _Color2 and _Color3
            // with the same value.
            MainScript.Instance.gradientSkybox.SetColor("_Color1", color);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        MainScript.Instance.gradientSkybox.SetColor("_Color1", _to);
    }

    public static IEnumerator FadeSkyBottomColor(Color _from, Color _to, float waitTime, float fadeTime)
    {
        yield return new WaitForSeconds(waitTime);
        var time = 0.0f;

        while (time <= fadeTime)
        {
            Color color = Color.Lerp(_from, _to, time / fadeTime);
            MainScript.Instance.gradientSkybox.SetColor("_Color2", color);
            MainScript.Instance.gradientSkybox.SetColor("_Color3", color);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        MainScript.Instance.gradientSkybox.SetColor("_Color2", _to);
        MainScript.Instance.gradientSkybox.SetColor("_Color3", _to);
    }

    public static IEnumerator FadeFogColor(Color _from, Color _to, float fadeTime)
    {
        var time = 0.0f;

        while (time <= fadeTime)
        {
            RenderSettings.fogColor = Color.Lerp(_from, _to, time / fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        RenderSettings.fogColor = _to;
    }

    //ライトのIntensityを変更
    public static IEnumerator FadeLight(Light _light ,float _from, float _to, float fadeTime)
    {
        var time = 0.0f;
        while (time <= fadeTime)
        {
            _light.intensity = Mathf.Lerp(_from, _to, time / fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        _light.intensity = _to;
    }

    //発光の名合を変更
    public static IEnumerator SmoothChangeEmission(GameObject _obj, float _changeTime, Color _color)
    {
        // Starts from black on every call, discarding any current emission. It then ramps to
        // _color using scaled deltaTime, unlike the other fades, so it freezes while timeScale is
        // 0.
        Renderer r = _obj.GetComponent<Renderer>();
        r.material.EnableKeyword("_EMISSION");
        r.material.SetColor("_EmissionColor", new Color(0f, 0f, 0f));
        float time = 0;
        while (time <= _changeTime)
        {
            r.material.SetColor("_EmissionColor", Color.Lerp(Color.black, _color, time / _changeTime));
            time += Time.deltaTime;
            yield return null;
        }
        r.material.SetColor("_EmissionColor", _color);
    }

    //UIのImageの色を変更。
    public static IEnumerator FadeImageColor(Image _image, Color _fromColor, Color _toColor, float waitTime, float fadeTime, bool display = false)
    {
        Debug.Log("FadeImageColor");
        yield return new WaitForSeconds(waitTime);

        var time = 0.0f;
        // The image is activated only after the wait. Unless display is true, it is deactivated
        // again at the end, so a fade-out also hides it.
        _image.gameObject.SetActive(true);
        while (time <= fadeTime)
        {
            _image.color = Color.Lerp(_fromColor, _toColor, time / fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        _image.color = _toColor;

        if (!display)
        {
            _image.gameObject.SetActive(false);
        }
    }

    public static IEnumerator FadeCanvasGrounp(CanvasGroup _canvasGroup, float waitTime, float fadeTime, bool display = false)
    {
        yield return new WaitForSeconds(waitTime);

        var time = 0.0f;

        // Alpha is set before activation so the group does not show its old alpha for a frame.
        _canvasGroup.alpha = display ? 0 : 1;
        _canvasGroup.gameObject.SetActive(true);

        while (time <= fadeTime)
        {
            _canvasGroup.alpha = Mathf.Lerp(display ? 0 : 1, display ? 1 : 0, time / fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        _canvasGroup.gameObject.SetActive(display);
        // Alpha goes back to 1 after the final SetActive, so a hidden group is fully opaque the
        // next time something shows it.
        _canvasGroup.alpha = 1;
    }

    //UIのTextのaの値を変更
    public static IEnumerator FadeText(Text _text, float waitTime, float fadeTime, bool display = false)
    {
        yield return new WaitForSeconds(waitTime);

        var time = 0.0f;
        _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, display ? 0 : 1);
        _text.gameObject.SetActive(true);
        while (time <= fadeTime)
        {
            // Only alpha changes, and the RGB values are reread from the current colour each
            // frame.
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, Mathf.Lerp(display ? 0 : 1, display ? 1 : 0, time / fadeTime));
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        if (display)
        {
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1);
        }
        else
        {
            //透明化後にObjを非表示にした後に、文字色を戻す
            _text.gameObject.SetActive(false);
            _text.color = new Color(_text.color.r, _text.color.g, _text.color.b, 1);
        }
    }

    public static IEnumerator FadeBlur(int _fromValue, int _toValue, float _waitTime, float _fadeTime, bool display)
    {
        yield return new WaitForSeconds(_waitTime);
        var time = 0.0f;
        // The main camera must carry a Blur component. It is enabled at the start and disabled at
        // the end only when display is false.
        Camera.main.GetComponent<Blur>().enabled = true;

        while (time <= _fadeTime)
        {
            // Iterations are truncated to an int. A fade from 0 to 3 steps through 0, 1 and 2 and
            // in practice reaches 3 only in the final assignment.
            Camera.main.GetComponent<Blur>().iterations = (int)Mathf.Lerp(_fromValue, _toValue, time / _fadeTime);
            // blurSpread runs from 0 to 1 when display is true and from 1 to 0 otherwise,
            // independent of the iteration values.
            Camera.main.GetComponent<Blur>().blurSpread = Mathf.Lerp(display ? 0 : 1, display ? 1 : 0, time / _fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        Camera.main.GetComponent<Blur>().iterations = _toValue;
        Camera.main.GetComponent<Blur>().blurSpread = display ? 1 : 0;
        if (!display)
        {
            Camera.main.GetComponent<Blur>().enabled = false;
        }
    }

    public void SetBlur(bool display)
    {
        // Does nothing on hardware without image effect support, leaving the component as it was.
        if (SystemInfo.supportsImageEffects)
        {
            Camera.main.GetComponent<Blur>().enabled = display;
        }
    }

    public static IEnumerator FadeTimeScale(float _fromValue, float _toValue, float _waitTime ,float _fadeTime)
    {
        yield return new WaitForSeconds(_waitTime);

        var time = 0.0f;

        while (time <= _fadeTime)
        {
            // Time.timeScale and BGM pitch move together so the music slows with the game. The
            // loop counts unscaled time, so it keeps advancing even as timeScale approaches 0.
            Time.timeScale = Mathf.Lerp(_fromValue, _toValue, time / _fadeTime);
            SoundManager.Instance.audioBGM.pitch = Mathf.Lerp(_fromValue, _toValue, time / _fadeTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        Time.timeScale = _toValue;
        SoundManager.Instance.audioBGM.pitch = _toValue;
    }

}
