/*
 * Shows a smoothed frame time and frame rate as a label in the top-left corner, sized to the
 * screen height.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // Moves 10% toward each new frame time, so an average of 0.02 and a frame of 0.03 give
        // 0.021.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f; //getting fps
    }

    void OnGUI()
    {
		int w = Screen.width, h = Screen.height;

		GUIStyle style = new GUIStyle();

		Rect rect = new Rect(0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps); 
		GUI.Label(rect, text, style); //display fps counter on top left
    }
}
