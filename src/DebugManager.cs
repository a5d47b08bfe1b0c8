/*
 * Runs an in-game debug panel. UI events call these methods to show or hide panels, read and
 * change live rendering settings, adjust gameplay values on MoveCamera, and edit saved data.
 * OpenSetting toggles the settings panel, pauses time while it is open, and fills labels and color
 * swatches from the current render state. Color editing takes two steps: SetChangeString records
 * the target and opens the picker with its current color, then each ChangeColor call applies the
 * picked color to that target. Slider handlers write the value straight to its target and echo a
 * rounded copy into a label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 開発に必要なツールを登録しておく
/// </summary>
public class DebugManager : SingletonMonoBehaviour<DebugManager> {


    /// <summary>
    /// デバッグ設定が有効かどうか
    /// </summary>
    public bool isDebug;

    /// <summary>
    /// Labels that echo slider values. OpenSetting refreshes the fog and bloom ones from live
    /// settings, and each slider handler updates its own.
    /// </summary>
    [Header("FX")]
    public Text fogDistanceSliderText;
    public Text lightPowerSliderText;
    public Text bloomThresholdValueText;
    public Text bloomIntensityValueText;
    public Text bloomSoftnessValueText;
    public Text rensCurveValueText;

    public Text snowValueText;
    public Text maxSpeedText;
    public Text minSpeedText;
    public Text maxEnergyText;
    
    public Text fieldOfViewText;


    /// <summary>
    /// Swatches showing the current color of each picker target; OpenSetting and ChangeColor keep
    /// them in step.
    /// </summary>
    public Image bloomColorImage;
    public Image cameraColorImage;
    public Image ambientColorImage;
    public Image fogColorImage;
    public Image lightColorImage;


    /// <summary>
    /// Parents of the category buttons and of the matching content lists, used by ActiveButton and
    /// OpenCategory.
    /// </summary>
    public GameObject categoryBox;
    public GameObject listBox;

    /// <summary>
    /// OpenSetting writes indices 0 to 16, so this array needs at least 17 entries.
    /// </summary>
    public Text[] deviceInfoText;

    /// <summary>
    /// Set by SetChangeString and read by ChangeColor; the handled values are camera, ambient, fog,
    /// bloom and playerLight.
    /// </summary>
    [Header("カラーピッカー")]
    [ReadOnly]
    /// <summary>
    /// 色を変えてるもの名前が入る
    /// </summary>
    public string changeColorString;
    public GameObject colorPicker;
    public Image colorImg;
    public Text colorText;

    public Text videoAdnetworkText;

    /// <summary>
    /// パネルの出し入れ
    /// </summary>
    public void DisplayObj(GameObject obj)
    {
        // Flips the object's own active flag, so one button both opens and closes it.
        obj.SetActive(!obj.activeSelf);
    }

    private static Dictionary<string,int> ex;
    private static Dictionary<string, int> ey;

    public void DeleteAllData()
    {

        // Removes every PlayerPrefs key, such as level, points, settings and video view counts.
        PlayerPrefs.DeleteAll();

    }

    /// <summary>
    /// debug設定
    /// </summary>
    public void ChangeDebug(Toggle _toggle)
    {
        // Only stores the toggle state.
        isDebug = _toggle.isOn;

    }

    /// <summary>
    /// 設定パネルの出し入れ
    /// </summary>
    /// <param name="settingPanel">親オブジェクト</param>
    public void OpenSetting(GameObject settingPanel)
    {
        // The lock sound is skipped while the splash screen is showing.
        if (!Application.isShowingSplashScreen)
        {
            SoundManager.Instance.PlaySE(SoundManager.Instance.SE_lock);
        }
        
        settingPanel.SetActive(!settingPanel.activeSelf);

        // Time stops while the panel is open. Closing sets the scale back to 1, not to any earlier
        // value.
        Time.timeScale = settingPanel.activeSelf ? 0 : 1;


        // Labels and swatches are refreshed on every toggle, closing included. This needs
        // Camera.main with an FxPro component and MainScript's playerLight with a Light.
        fogDistanceSliderText.text = RenderSettings.fogDensity + "";

        bloomThresholdValueText.text = Camera.main.GetComponent<FxPro>().BloomParams.BloomThreshold + "";
        bloomIntensityValueText.text = Camera.main.GetComponent<FxPro>().BloomParams.BloomIntensity + "";
        bloomSoftnessValueText.text = Camera.main.GetComponent<FxPro>().BloomParams.BloomSoftness + "";


        bloomColorImage.color = Camera.main.GetComponent<FxPro>().BloomParams.BloomTint;
        cameraColorImage.color = Camera.main.GetComponent<Camera>().backgroundColor;
        ambientColorImage.color = RenderSettings.ambientSkyColor;
        fogColorImage.color = RenderSettings.fogColor;
        lightColorImage.color = MainScript.Instance.playerLight.GetComponent<Light>().color;

        deviceInfoText[ 0].text = SystemInfo.deviceModel + "/" + SystemInfo.deviceName + "/" + SystemInfo.deviceType;
        deviceInfoText[ 1].text = SystemInfo.operatingSystem;
        deviceInfoText[ 2].text = "ImageEffectのサポート : " + SystemInfo.supportsImageEffects;
        deviceInfoText[ 3].text = "graphicsMemorySize : " + SystemInfo.graphicsMemorySize;
        deviceInfoText[ 4].text = "systemMemorySize : " + SystemInfo.systemMemorySize;
        deviceInfoText[ 5].text = "レンダリングテクスチャのサポート : " + SystemInfo.supportsRenderTextures;
        deviceInfoText[ 6].text = "キューブマップ : " + SystemInfo.supportsRenderToCubemap;
        deviceInfoText[ 7].text = "影のサポート : " + SystemInfo.supportsShadows;
        deviceInfoText[ 8].text = "スパーステクスチャのサポート : " + SystemInfo.supportsSparseTextures;
        deviceInfoText[ 9].text = "ステンシルバッファのサポート : " + SystemInfo.supportsStencil;
        deviceInfoText[10].text = "触覚フィードバックのサポート : " + SystemInfo.supportsVibration;
        deviceInfoText[11].text = "processorType : " + SystemInfo.processorType;
        deviceInfoText[12].text = "processorCount : " + SystemInfo.processorCount;
        deviceInfoText[13].text = "graphicsDeviceName : " + SystemInfo.graphicsDeviceName;
        deviceInfoText[14].text = "graphicsDeviceType : " + SystemInfo.graphicsDeviceType;
        deviceInfoText[15].text = "graphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion;
        deviceInfoText[16].text = "graphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor;

    }

    /// <summary>
    /// 設定内容をを開く
    /// </summary>
    public void OpenCategory(GameObject openList)
    {
        // Hides every child of listBox first, so openList, when it is one of them, ends up the
        // only visible list.
        foreach (Transform t in listBox.transform)
        {
            t.gameObject.SetActive(false);
        }
        openList.SetActive(true);
    }
    /// <summary>
    /// 開いてるButtonだけ目立たせる
    /// </summary>
    public void ActiveButton(GameObject btn)
    {
        // Every category button drops to half alpha, then the chosen one goes back to full, so
        // exactly one looks active. Each child and btn need an Image.
        foreach (Transform t in categoryBox.transform)
        {
            Color col = t.gameObject.GetComponent<Image>().color;
            col.a = 0.5f;
            t.gameObject.GetComponent<Image>().color = col;
        }

        Color _col = btn.gameObject.GetComponent<Image>().color;
        _col.a = 1;
        btn.gameObject.GetComponent<Image>().color = _col;

    }

    /// <summary>
    /// カラーピッカーの色を設定する
    /// </summary>
    public void SetChangeString(string _string)
    {
        changeColorString = _string;

        Color col = Color.black;

        // A name outside these cases leaves the color black.
        switch (_string)
        {
            case "camera":
                col = Camera.main.GetComponent<Camera>().backgroundColor;
                break;
            case "ambient":
                col = RenderSettings.ambientSkyColor;
                break;
            case "fog":
                col = RenderSettings.fogColor;
                break;
            case "bloom":
                col = Camera.main.GetComponent<FxPro>().BloomParams.BloomTint;
                break;
            case "playerLight":
                col = MainScript.Instance.playerLight.GetComponent<Light>().color;
                break;
        }

        // Alpha is forced to 1 so the preview is opaque. The label reads name:#RRGGBBAA, for
        // example fog:#FF0000FF.
        col.a = 1;
        colorImg.color = col;
        colorText.text = _string + ":#" + ColorUtility.ToHtmlStringRGBA(col);


        colorPicker.SetActive(true);

    }

    /// <summary>
    /// 送られてきた色を該当する色に変更する
    /// </summary>
    /// <param name="color">色彩サークルからきた色</param>
    public void ChangeColor(Color color)
    {
        // Picked colors are made opaque. A changeColorString outside the five cases changes only
        // the preview.
        color.a = 1;
        switch (changeColorString)
        {
            case "camera":
                Camera.main.GetComponent<Camera>().backgroundColor = color;
                cameraColorImage.color = color;
                break;
            case "ambient":
                RenderSettings.ambientSkyColor = color;
                ambientColorImage.color = color;
                break;
            case "fog":
                RenderSettings.fogColor = color;
                fogColorImage.color = color;
                break;
            case "bloom":
                Camera.main.GetComponent<FxPro>().BloomParams.BloomTint = color;
                bloomColorImage.color = color;
                break;
            case "playerLight":
                MainScript.Instance.playerLight.GetComponent<Light>().color = color;
                lightColorImage.color = color;
                break;
        }

        colorImg.color = color;
        colorText.text = changeColorString + ":#" + ColorUtility.ToHtmlStringRGBA(color);
        // Rebuilding FxPro applies a changed bloom tint; it runs after every target, not only
        // bloom.
        Camera.main.GetComponent<FxPro>().Init(true);


    }


    /// <summary>
    /// （UIのイベント）霧
    /// </summary>
    /// <param name="_slider">Sliderを入れてあげると値の変更が可能</param>
    public void SliderValueChangeFogDistance(Slider _slider)
    {

        RenderSettings.fogDensity = _slider.value;
        // The label rounds up to four decimals: 0.00512 becomes 51.2, its ceiling is 52, and it
        // shows as 0.0052.
        fogDistanceSliderText.text = Mathf.CeilToInt(_slider.value * 10000) / 10000f + "";

    }
    public void SliderValueChangeLightPower(Slider _slider)
    {

        MainScript.Instance.playerLight.GetComponent<Light>().intensity = _slider.value;
        // Same rounding to two decimals: 1.234 becomes 123.4, its ceiling is 124, and it shows as
        // 1.24.
        lightPowerSliderText.text = Mathf.CeilToInt(_slider.value * 100) / 100f + "";

    }


    public void EnableBloom(Toggle _toggle)
    {

        Camera.main.GetComponent<FxPro>().BloomEnabled = _toggle.isOn;

    }
    /// <summary>
    /// （UIのイベント）ブルームの明るさ域
    /// </summary>
    /// <param name="_slider">Sliderを入れてあげると値の変更が可能</param>
    public void SliderValueChangeBloomThreshold(Slider _slider)
    {

        // Each bloom value change is followed by Init(true) so the effect is rebuilt with it;
        // EnableBloom sets its flag without that call.
        Camera.main.GetComponent<FxPro>().BloomParams.BloomThreshold = _slider.value;
        bloomThresholdValueText.text = Mathf.CeilToInt(_slider.value * 100) / 100f + "";
        Camera.main.GetComponent<FxPro>().Init(true);

    }
    /// <summary>
    /// （UIのイベント）ブルームの明るさ
    /// </summary>
    /// <param name="_slider">Sliderを入れてあげると値の変更が可能</param>
    public void SliderValueChangeBloomIntensity(Slider _slider)
    {

        Camera.main.GetComponent<FxPro>().BloomParams.BloomIntensity = _slider.value;
        bloomIntensityValueText.text = Mathf.CeilToInt(_slider.value * 100) / 100f + "";
        Camera.main.GetComponent<FxPro>().Init(true);

    }
    /// <summary>
    /// （UIのイベント）ブルームのボケ度合い
    /// </summary>
    /// <param name="_slider">Sliderを入れてあげると値の変更が可能</param>
    public void SliderValueChangeBloomSoftness(Slider _slider)
    {

        Camera.main.GetComponent<FxPro>().BloomParams.BloomSoftness = _slider.value;
        bloomSoftnessValueText.text = Mathf.CeilToInt(_slider.value * 100) / 100f + "";
        Camera.main.GetComponent<FxPro>().Init(true);

    }

    public void EnableLensCurve(Toggle _toggle)
    {

        Camera.main.GetComponent<FxPro>().LensCurvatureEnabled = _toggle.isOn;

    }
    public void SliderValueChangeLensCurve(Slider _slider)
    {

        Camera.main.GetComponent<FxPro>().LensCurvaturePower = _slider.value;
        rensCurveValueText.text = Mathf.CeilToInt(_slider.value * 100) / 100f + "";
        Camera.main.GetComponent<FxPro>().Init(true);

    }

    public void SliderChangeSnowValue(Slider _slider)
    {

        // The cast truncates, so 12.7 gives 12 particles, and the label shows the same whole
        // number.
        MainScript.Instance.snowParticle.GetComponent<PAParticleField>().particleCount = (int)_slider.value;
        snowValueText.text = (int)_slider.value + "";


    }
    public void SliderChangeMaxSpeed(Slider _slider)
    {

        // Speeds are stored as whole numbers; the label adds km.
        MoveCamera.Instance.maxSpeed = (int)_slider.value;
        maxSpeedText.text = (int)_slider.value + "km";

    }
    public void SliderChangeMinSpeed(Slider _slider)
    {

        MoveCamera.Instance.minSpeed = (int)_slider.value;
        minSpeedText.text = (int)_slider.value + "km";

    }
    public void SliderChangeMaxEnergy(Slider _slider)
    {

        MoveCamera.Instance.maxEnergy = (int)_slider.value;
        maxEnergyText.text = (int)_slider.value + "";


    }
    public void SliderChangeFieldOfView(Slider _slider)
    {

        // The field of view is cut to a whole degree.
        Camera.main.fieldOfView = (int)_slider.value;
        fieldOfViewText.text = (int)_slider.value + "";


    }



    public void ChangeDeviceOrientation()
    {
        // Only Portrait and LandscapeLeft are swapped; any other orientation is left alone.
        // Portrait uses an 80 field of view and lifts the camera by 0.25; landscape goes back to
        // 60 at the local origin.
        switch (Screen.orientation)
        {
            //縦→横
            case ScreenOrientation.Portrait:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                Camera.main.fieldOfView = 60;
                Camera.main.transform.localPosition = new Vector3(0, 0, 0);
                break;
            //横→縦
            case ScreenOrientation.LandscapeLeft:
                Screen.orientation = ScreenOrientation.Portrait;
                Camera.main.fieldOfView = 80;
                Camera.main.transform.localPosition = new Vector3(0, 0.25f, 0);
                break;

        }
    }

    public void AddLevel( bool _add)
    {

        // Adds or subtracts one with no limit and saves the level at once, so the change lasts
        // after a restart.
        MoveCamera.Instance.playerLevel += ( _add ? 1:-1 );


        PlayerPrefs.SetInt(DataManager.LEVEL, MoveCamera.Instance.playerLevel);

        //ベルの音を鳴らす
        SoundManager.Instance.PlaySE(SoundManager.Instance.SE_Bell);

    }

    public void ChangeLocalize(string _code)
    {
        // Only stores the language code.
        PlayerPrefs.SetString(DataManager.LANGUAGE, _code);
    }

    public void Add100000pt()
    {

        // A missing TOTAL_POINT reads as 0, so the first call stores 100000.
        PlayerPrefs.SetInt(DataManager.TOTAL_POINT
            , PlayerPrefs.GetInt(DataManager.TOTAL_POINT) + 100000);

    }

}
