// Stand-ins for the image-effect and world-bending renderers the game drives (FxPro and its
// FxProEnums namespace, VacuumShaders.CurvedWorld's controller, UnityStandardAssets.ImageEffects'
// Blur and MotionBlur, PAParticleField). Renderers are not rebuilt: each plainly holds the values
// the game sets, so that they can be read back; nothing is drawn.
using UnityEngine;

public class FxPro : MonoBehaviour
{
    public class Params
    {
        public Color BloomTint = Color.white;
        public float BloomThreshold = 0.8f;
        public float BloomIntensity = 1f;
        public float BloomSoftness = 0.5f;
    }

    public Params BloomParams = new Params();
    public bool BloomEnabled = true;
    public bool LensCurvatureEnabled;
    public float LensCurvaturePower;
    /// <summary>How many times the effect was set up again with the values it holds.</summary>
    internal int initCount;

    public void Init(bool searchForNonDepthmapAlphaObjects) => initCount++;
}

namespace FxProEnums
{
    /// <summary>The game imports this namespace but names nothing in it.</summary>
    public enum Unused { None }
}

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_X;
        public float _V_CW_Bend_Y;
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
        public int iterations = 3;
        public float blurSpread = 0.6f;
    }

    public class MotionBlur : MonoBehaviour { }
}

public class PAParticleField : MonoBehaviour
{
    public int particleCount;
}
