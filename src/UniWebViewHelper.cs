using UnityEngine;

public class UniWebViewHelper
{
    /// <summary>
    /// Get the screen height.
    /// </summary>
    public static int screenHeight
    {
        get
        {
            // Value is in pixels, read each time the property is accessed.
            return Screen.height;
        }
    }

    /// <summary>
    /// Get the screen width.
    /// </summary>
    public static int screenWidth
    {
        get
        {
            return Screen.width;
        }
    }
}
