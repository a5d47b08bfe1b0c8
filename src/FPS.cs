/*
 * Shows a smoothed frame rate in a Text and colors it by band, making it invisible at 60 fps or
 * more.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour {

    private float deltaTime = 0.0f;
    public Text fpsText;

    void Update()
    {
        // Moves the average 10% toward each frame's unscaled delta, so from 0.016 a single 0.1 s
        // frame only lifts it to about 0.0244.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        // 1フレームに掛かった時間を、秒間フレーム数に変換
        float fps = 1.0f / deltaTime;
        // 表示用テキスト
        string fpsMessage = string.Format("{0:0.} fps", fps);

        // 表示
        fpsText.text = fpsMessage;
        
        // Bands are tested from the highest down, so 45 fps falls to cyan and anything under 10 is
        // black.
        if(fps >= 60)
        {
            fpsText.color = Color.clear;
        }
        else if (fps >= 50)
        {
            fpsText.color = Color.white;
        }
        else if (fps >= 40)
        {
            fpsText.color = Color.cyan;
        }

        else if (fps >= 30)
        {
            fpsText.color = Color.green;
        }

        else if (fps >= 20)
        {
            fpsText.color = Color.yellow;
        }

        else if (fps >= 10)
        {
            fpsText.color = Color.red;
        }
        else
        {
            fpsText.color = Color.black;
        }
        
    }
}
