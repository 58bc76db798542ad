using UnityEngine;

/// <summary>
/// Test-scene camera that orbits this object, with the NavMeshAgent moving to clicked points.
/// </summary>
public class MapTestSceneMain : MonoBehaviour 
{
	public static MapTestSceneMain Instance;

	private float _y = 30.0f;
	private float _zoom = -8f;

	float _x;
	bool onRightButtonDown;
	NavMeshAgent _navMeshAgent;
	
	void Awake() 
	{
		SystemSaveType.Create(eSystemOption.TestOptionDisable);
		Instance = this;
		_navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
	}
	
	
	
	void Start()
	{
	}
	
	void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The hit result is not checked; a click on nothing sends the agent to a zero hit
			// point.
			Physics.Raycast(ray, out hit);
			_navMeshAgent.destination = hit.point;
		
      		
		}
		if (Input.GetMouseButtonDown(1))
		{
      		onRightButtonDown = true;
		}
		if (Input.GetMouseButtonUp(1))
		{
      		onRightButtonDown = false;
		}
		
		if (Input.GetKeyUp(KeyCode.F7))
		{
			MotionBlur.Instance.blurAmount = 0.0f;	
			
		}
		
		if (Input.GetKeyUp(KeyCode.F8))
		{
			MotionBlur.Instance.blurAmount = 0.8f;	
			
		}
	}
	
	void LateUpdate()
	{
		if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            Debug.Log("w down");
            // Zoom is the camera's distance back along its view axis, clamped to -30 through -2.
            _zoom--;
            if (_zoom < -30.0f)
                _zoom = -30.0f;
        }
 
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            Debug.Log("w up");
            _zoom++;
            if (_zoom > -2.0f)
                _zoom = -2.0f;
        }
		
		if (onRightButtonDown)
		{
			
        // Mouse movement is scaled to degrees, e.g. 1 unit of X gives 5 degrees of yaw and 1 unit
        // of Y gives 2.4 degrees of pitch.
        _x += Input.GetAxis("Mouse X") * 250f * 0.02f;
        _y -= Input.GetAxis("Mouse Y") * 120f * 0.02f;
 
        // This prevents the camera from being positioned below the horizon
        if (_y > 50)
            _y = 50;
 
        // Prevent the camera positioning on top of the object
        if (_y < 5)
            _y = 5;
 
        // Calculate the rotation of the camera
        Quaternion rotation = Quaternion.Euler(_y, _x, 0);

        // Calculate the position of the camera relative to the tracked object
		Vector3 position = rotation * new Vector3(0.0f, 0.0f, _zoom) + gameObject.transform.position;
        position.y += 1;
        Camera.main.transform.rotation = rotation;
        Camera.main.transform.position = position;	
		}
		else
		{
			 // Keeps the same orbit while the button is up so zoom changes and object movement
			 // still update the camera.
			 Quaternion rotation = Quaternion.Euler(_y, _x, 0);
 
       
 
        // Calculate the position of the camera relative to the tracked object
        Vector3 position = rotation * new Vector3(0.0f, 0.0f, _zoom) + gameObject.transform.position;
        // The camera aims one unit above the object's pivot.
        position.y += 1;
        Camera.main.transform.rotation = rotation;
        Camera.main.transform.position = position;	
		}
	}
}
