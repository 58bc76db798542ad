/*
 * Keeps a town-screen icon pinned over a 3D town object and starts the invasion boss flow when
 * clicked. UpdateClickObjectPos projects the owner's world position to viewport space through the
 * main camera, then back into the world through the NGUI camera. SetTownObject must be called
 * first. Both click handlers create the adventure quest UI if it is absent and then notify the
 * lobby.
 */
using UnityEngine;

public class InvasionBossTownIcon : MonoBehaviour
{
  Camera _guiCam;
	GameObject _ownerObject;
	void Awake()
	{

	}

	void Update ()
	{
	}
	
	public static void Unlock()
	{
	}
	
	public void SetTownObject(GameObject obj)
	{
		_ownerObject = obj;
		
	}
	public void UpdateClickObjectPos()
    {
		Camera f3DCamera = Camera.main;
        Camera _UIRootCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("NGUI"));
        if(f3DCamera != null && _UIRootCamera != null)
		{
			// Viewport coordinates run 0 to 1 for every camera, which lets a point move from the
			// 3D view to the UI view.
			var screenPos = f3DCamera.WorldToViewportPoint(_ownerObject.gameObject.transform.position);
			var newWorldPos = _UIRootCamera.ViewportToWorldPoint(screenPos);
			if ( gameObject!= null )
              gameObject.transform.position = new Vector3(newWorldPos.x,newWorldPos.y,0);
		}			
		
	}

    public void OnClickTownObjectIcon()
    {
			
			// Creates the quest UI and registers its packets only when no instance exists yet.
			if(AdvQuestUI.Instance == null)
			{
	       GameObject advUI = NGUITools.AddChild(UIManager.Instance.gameObject,LinkObjects.Instance.advQuestWithNoJoyStick);

	       advUI.GetComponent<AdvQuestUI>().AddPacket();
			}

        TownLobbyUI.Instance.OnInvasionBossClick();
    }

	public void OnObjectClick()
	{
			
		if(AdvQuestUI.Instance == null)
		{
			GameObject advUI = NGUITools.AddChild(UIManager.Instance.gameObject,LinkObjects.Instance.advQuestWithNoJoyStick);
			
			advUI.GetComponent<AdvQuestUI>().AddPacket();
		}
		
		TownLobbyUI.Instance.OnInvasionBossClick();
	}
}
