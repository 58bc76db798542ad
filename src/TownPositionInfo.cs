/*
 * Scene-wide anchor objects for the town: spawn slots, building positions, the camera dummy and
 * floor variants. Awake publishes the single Instance and starts in lobby view. ShowFloor enables
 * one floor object chosen from a grade.
 */
using UnityEngine;

public class TownPositionInfo : MonoBehaviour {
	
	public const int kCastlePositionIdx = 4;

	/// <summary>
	/// Indices into PetPositionObj; the invasion boss spawns at 0 and wanders around it.
	/// </summary>
	public enum TownPlaceIndex
	{
		ePetCenter = 0,
	}
	
	public static TownPositionInfo Instance;
	
	public GameObject				StartPositionObj;
	
	public GameObject[]				PetPositionObj;
    public GameObject[] TownObjectPositionObj;
    public GameObject[] ResponsePositionObj;

    public GameObject CameraLookDummyObj;

	public GameObject[]				FloorObj;

	public GameObject				TownLobbyObj;
	public GameObject				HeroBGObj;
	
	void Awake() 
	{
		Instance = this;
		
		ShowTownLobby();
	}

    public void ShowFloor(int grade)
    {
		if (FloorObj != null && FloorObj.Length > 0)
		{
			// Grade 25 gives 2.5, truncated to 2; grade 57 with four floors gives 5, clamped to 3.
			// Grade -15 gives -1, which matches no index, so every floor is hidden.
			int show = (int)System.Math.Truncate(grade / 10.0);
			if (show >= FloorObj.Length)
				show = FloorObj.Length - 1;
			
			for (int i = 0; i < FloorObj.Length; i++)
			{
				// While this component is destroyed or its object inactive, the floors are left
				// unchanged.
				if (this && gameObject.activeSelf && FloorObj[i] != null)
					FloorObj[i].SetActive(show == i);
			}
		}
    }
	
	public void ShowTownLobby()
	{
		if (TownLobbyObj != null)
			TownLobbyObj.gameObject.SetActive(true);
		
		if (HeroBGObj != null)
			HeroBGObj.gameObject.SetActive(false);
	}
	
	public void ShowHeroBG()
	{
		// Unlike ShowTownLobby, neither object is null-checked here.
		HeroBGObj.gameObject.SetActive(true);
		TownLobbyObj.gameObject.SetActive(false);
	}
	
	public bool IsShowTownLobby()
	{
		if (TownLobbyObj != null)
			return TownLobbyObj.gameObject.activeInHierarchy;
		
		return false;
	}
}
