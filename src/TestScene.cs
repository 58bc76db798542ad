/// <summary>
/// Shows the screen size and a frame rate in a label, counting frames over windows of about one
/// second and refreshing the label once per window.
/// </summary>
public class TestScene : UnityEngine.MonoBehaviour
{
    public UILabel _labelFPS;

    public UIButton _button;

    private float _updateTime;

    private int _fps;

    private int _lastFps;

    public UnityEngine.Camera _uiCamera;

    void Start()
    {
    }

    void Update()
    {
        if (UnityEngine.Time.timeSinceLevelLoad - _updateTime <= 1.0f)
        {
            _fps++;
        }
        else
        {
            // The frame that closes a window is not counted; at 60 frames per second the label
            // shows about 60.
            _lastFps = _fps;
            _updateTime = UnityEngine.Time.timeSinceLevelLoad;
            _fps = 0;
            _labelFPS.text = "Screen W : " + UnityEngine.Screen.width + " H : " + UnityEngine.Screen.height + " FPS : " + _lastFps;
        }
    }

    void LateUpdate()
    {
    }
}
