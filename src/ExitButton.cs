using UnityEngine;

/// <summary>
/// Click to return to the start menu
/// </summary>
public class ExitButton : MonoBehaviour
{
    void OnEnable()
    {
        // Unsubscribed on disable and destroy so the static event keeps no handler of a gone
        // object.
        EasyButton.On_ButtonUp += On_ButtonUp;
    }

    void OnDisable()
    {
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void OnDestroy()
    {
        EasyButton.On_ButtonUp -= On_ButtonUp;
    }

    void On_ButtonUp(string buttonName)
    {
        // Only the release of this object's own button loads StartMenu.
        if (buttonName == gameObject.name)
            Application.LoadLevel("StartMenu");
    }
}
