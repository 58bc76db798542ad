/*
 * Maps the enterFunction string to one TownLobbyUI activity handler.
 */
using UnityEngine;

public class FasterActivetyFunction : MonoBehaviour {


    public string enterFunction;

    public void EnterActivity()
    {
        switch (enterFunction)
        {
            case "tableBoss":
                TownLobbyUI.Instance.OnClickFasterBossBut();
                break;
            case "tableHunting":
                TownLobbyUI.Instance.OnClickHuntingBut();
                break;
            case "tableFreeBattle":
                TownLobbyUI.Instance.OnClickFreeBattleBut();
                break;
            case "tableGuid":
                TownLobbyUI.Instance.OnClickGuidBut();
                break;
            // Any other value, including null or an empty string, lands here; it only logs an
            // error and opens nothing.
            default:
                NativeDebug.LogError("function  name  is null");
                break;
        }
    }
    

}
