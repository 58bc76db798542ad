/*
 * Draws a 1024x768 layout scaled to the screen: a top bar, a title, and a Main menu button that
 * loads StartMenu.
 */
using UnityEngine;

public class GuiLayer : MonoBehaviour
{
    void OnGUI()
    {
        GUI.matrix = Matrix4x4.Scale(new Vector3(Screen.width / 1024f, Screen.height / 768f, 1f));
        GUI.Box(new Rect(0, -4, 1024f, 30f), string.Empty);
        GUILayout.Label("Multi layers example");

        if (GUI.Button(new Rect(512f - 100f, 700, 200, 50f), "Main menu"))
        {
            Application.LoadLevel("StartMenu");
        }
    }
}
