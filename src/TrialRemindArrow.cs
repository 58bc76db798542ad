/*
 * Places an arrow at a warp zone and shows it only when that zone's trial room has a higher level
 * than the current room, hiding it once remind mode ends. Setup must run before CheckIsNext, which
 * reads the stored zone.
 */
using UnityEngine;

public class TrialRemindArrow : MonoBehaviour
{
    private WarpZone zone;

    public void Setup(WarpZone warpZone)
    {
        zone = warpZone;

        transform.localPosition = warpZone.transform.localPosition;
        transform.localRotation = warpZone.transform.localRotation;
    }

	void Start ()
    {
	
	}
	
	void Update ()
    {
        if (AdvQuestUI.Instance.isRemindMode == false && gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
	}

    public void CheckIsNext()
    {
        // Strictly greater: zone level 3 against current level 2 shows the arrow, while equal
        // levels hide it.
        if (MagicTrialTable.GetPropertyFromRoomId(zone.TrialRoomId).RoomLevel >
            MagicTrialTable.GetPropertyFromRoomId(MagicTrialManager.Instance.CurrentRoomId).RoomLevel)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }


}
