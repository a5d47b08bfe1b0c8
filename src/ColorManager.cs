/*
 * Keeps an Inspector-edited array of world look presets (sky, fog, bloom, ambient and lightmap
 * settings) and offers two edits on it: swapping two entries and copying one entry over another.
 * Both work field by field on the existing ColorList objects, so each entry keeps its index and
 * object identity and only its contents change. The window and sun fields are handled by neither
 * operation and stay with their slot.
 */
using UnityEngine;
using FxProEnums;

/// <summary>
/// ワールドの色設定（空・霧・ブルームなど）のリストを管理する
/// </summary>
public class ColorManager : SingletonMonoBehaviour<ColorManager>
{

    /// <summary>
    /// Presets are addressed by position. The int arguments of ExchangeColor and CopyrPasteColor
    /// index this array and must be in range, or the access throws.
    /// </summary>
    [Header("0:Baked / 1:Ambient / 2:Camera / 3:Fog / 4:Bloom")]
    public ColorList[] worldColorList;


    /// <summary>
    /// ２色交換する
    /// </summary>
    /// <param name="_first">交換する１つ目のカラー</param>
    /// <param name="_second">交換する２つ目のカラー</param>
    public void ExchangeColor(int _first,int _second)
    {
        // Saves every field of the first entry before it is overwritten; without these copies the
        // second entry would get the already replaced values. Passing the same index twice leaves
        // the entry unchanged.
        string colorName =  worldColorList[_first].colorName;
        Color bakedColor = worldColorList[_first].bakedColor;
        bool isSun = worldColorList[_first].isSun;
        bool isStar = worldColorList[_first].isStar;
        int snowValue = worldColorList[_first].snowValue;
        Color ambientColor = worldColorList[_first].ambientColor;
        Color topColor = worldColorList[_first].topColor;
        Color bottomColor = worldColorList[_first].bottomColor;
        float skyGradationRate = worldColorList[_first].skyGradationRate;
        float skyIntensity = worldColorList[_first].skyIntensity;
        Color fogColor = worldColorList[_first].fogColor;
        float fogDistance = worldColorList[_first].fogDistance;
        Color bloomColor = worldColorList[_first].bloomColor;
        float bloomThreshold = worldColorList[_first].bloomThreshold;
        float bloomIntensity = worldColorList[_first].bloomIntensity;
        float bloomSoftness = worldColorList[_first].bloomSoftness;
        Texture2D lightMap = worldColorList[_first].lightMap;

        //交換
        worldColorList[_first].colorName = worldColorList[_second].colorName;
        worldColorList[_first].bakedColor = worldColorList[_second].bakedColor;
        worldColorList[_first].isSun = worldColorList[_second].isSun;
        worldColorList[_first].isStar = worldColorList[_second].isStar;
        worldColorList[_first].snowValue = worldColorList[_second].snowValue;
        worldColorList[_first].ambientColor = worldColorList[_second].ambientColor;
        worldColorList[_first].topColor = worldColorList[_second].topColor;
        worldColorList[_first].bottomColor = worldColorList[_second].bottomColor;
        worldColorList[_first].skyGradationRate = worldColorList[_second].skyGradationRate;
        worldColorList[_first].skyIntensity = worldColorList[_second].skyIntensity;
        worldColorList[_first].fogColor = worldColorList[_second].fogColor;
        worldColorList[_first].fogDistance = worldColorList[_second].fogDistance;
        worldColorList[_first].bloomColor = worldColorList[_second].bloomColor;
        worldColorList[_first].bloomThreshold = worldColorList[_second].bloomThreshold;
        worldColorList[_first].bloomIntensity = worldColorList[_second].bloomIntensity;
        worldColorList[_first].bloomSoftness = worldColorList[_second].bloomSoftness;
        worldColorList[_first].lightMap = worldColorList[_second].lightMap;

        // Writes the saved values into the second entry, which completes the swap.
        worldColorList[_second].colorName = colorName;
        worldColorList[_second].bakedColor = bakedColor;
        worldColorList[_second].isSun = isSun;
        worldColorList[_second].isStar = isStar;
        worldColorList[_second].snowValue = snowValue;
        worldColorList[_second].ambientColor = ambientColor;
        worldColorList[_second].topColor = topColor;
        worldColorList[_second].bottomColor = bottomColor;
        worldColorList[_second].skyGradationRate = skyGradationRate;
        worldColorList[_second].skyIntensity = skyIntensity;
        worldColorList[_second].fogColor = fogColor;
        worldColorList[_second].fogDistance = fogDistance;
        worldColorList[_second].bloomColor = bloomColor;
        worldColorList[_second].bloomThreshold = bloomThreshold;
        worldColorList[_second].bloomIntensity = bloomIntensity;
        worldColorList[_second].bloomSoftness = bloomSoftness;
        worldColorList[_second].lightMap = lightMap;

    }

    /// <summary>
    /// 空の色情報をコピペする
    /// </summary>
    /// <param name="_from">コピーする空</param>
    /// <param name="_to">ペースト（貼り付ける）する空</param>
    public void CopyrPasteColor(int _from,int _to)
    {
        // Copies the from entry over the to entry and leaves the from entry as it was. Color
        // values are structs and are copied, but lightMap is a reference, so both entries then
        // point to the same Texture2D.
        worldColorList[_to].colorName = worldColorList[_from].colorName;
        worldColorList[_to].bakedColor = worldColorList[_from].bakedColor;
        worldColorList[_to].isSun = worldColorList[_from].isSun;
        worldColorList[_to].isStar = worldColorList[_from].isStar;
        worldColorList[_to].snowValue = worldColorList[_from].snowValue;
        worldColorList[_to].ambientColor = worldColorList[_from].ambientColor;
        worldColorList[_to].topColor = worldColorList[_from].topColor;
        worldColorList[_to].bottomColor = worldColorList[_from].bottomColor;
        worldColorList[_to].skyGradationRate = worldColorList[_from].skyGradationRate;
        worldColorList[_to].skyIntensity = worldColorList[_from].skyIntensity;
        worldColorList[_to].fogColor = worldColorList[_from].fogColor;
        worldColorList[_to].fogDistance = worldColorList[_from].fogDistance;
        worldColorList[_to].bloomColor = worldColorList[_from].bloomColor;
        worldColorList[_to].bloomThreshold = worldColorList[_from].bloomThreshold;
        worldColorList[_to].bloomIntensity = worldColorList[_from].bloomIntensity;
        worldColorList[_to].bloomSoftness = worldColorList[_from].bloomSoftness;
        worldColorList[_to].lightMap = worldColorList[_from].lightMap;

    }

}

/// <summary>
/// １つの空の色情報
/// </summary>
[System.Serializable]
public class ColorList
{
    /// <summary>
    /// Fields of one preset. The Header attributes below only group them in the Inspector and have
    /// no effect at run time.
    /// </summary>
    public string colorName;
    public Color bakedColor;
    public bool isSun;
    public bool isStar;
    public int snowValue;

    [Header("Ambient")]
    public Color ambientColor;

    [Header("Sky")]
    public Color topColor;
    public Color bottomColor;

    [Header("Fog")]
    public Color fogColor;

    [Header("Bloom")]
    public Color bloomColor;
    public float bloomThreshold;
    public float bloomIntensity;
    public float bloomSoftness;

    public Texture2D lightMap;

    /// <summary>
    /// These fields have initializers, so a new entry starts at 2, 1 and 0.005 instead of zero;
    /// entries already saved in the scene keep their serialized values.
    /// </summary>
    public float skyGradationRate = 2f;
    public float skyIntensity = 1f;
    public float fogDistance = 0.005f;

    /// <summary>
    /// Defaults for the window and sun settings of a newly added entry.
    /// </summary>
    [Header("Window")]
    public Color windowColor = new Color(1f, 0.5568628f, 0f);
    public float windowIntensity = 3f;
    public Color sunColor = Color.white;
    public float sunIntensity = 10f;
}
