/*
 * Exposes scene objects for start and buff positions through a static Instance set during Awake.
 */
using UnityEngine;

//pvp脚本
public class PvpArenaPositionInfo : MonoBehaviour {

    public static PvpArenaPositionInfo Instance;

    public GameObject[] StartPosition;

    public GameObject BuffPosition;

    public static int Player_Max = 5;
    public static int All_Max = 8;
	void Awake () {
        // Only the first copy to wake becomes Instance; later copies leave it unchanged.
        if (Instance == null) {
            Instance = this;
        }
       
    }
}
