/*
 * On Awake, releases the login loading object and both login atlas textures held by Main, then
 * either starts the scenario tutorial or calls TownInfo.Send_C2S_TownInfo(true).
 */
using UnityEngine;

public class LobbyBridge : MonoBehaviour
{
  void Awake ()
  {
    // The double negation uses Unity's object-to-bool conversion, so destroyed objects count as
    // missing.
    if(!!Main.Instance){
      if(!!Main.Instance.LoginLoadingObj){
        GameObject.Destroy(Main.Instance.LoginLoadingObj);
        Main.Instance.LoginLoadingObj = null;
      }

      // Both atlases must be set; if either is missing, neither texture is unloaded.
      if(!!Main.Instance.LoginAtlas && !!Main.Instance.PrologueAtlas){
        Resources.UnloadAsset(Main.Instance.LoginAtlas.spriteMaterial.mainTexture);
	      Main.Instance.LoginAtlas = null;

        Resources.UnloadAsset(Main.Instance.PrologueAtlas.spriteMaterial.mainTexture);
	      Main.Instance.PrologueAtlas = null;
      }
    }

    // The tutorial plays only when tutorial mode is on and step 1 is not cleared; every other path
    // sends town info.
    if (ScenarioTutorialManager.Instance && ClientSocket.Instance._isTutorial)
    {
        if(!ClientSocket.Instance.IsClearTutorialStep(1))
            ScenarioTutorialManager.Instance.PlayStart();
        else
        TownInfo.Instance.Send_C2S_TownInfo(true);
    }
    else 
    {
        TownInfo.Instance.Send_C2S_TownInfo(true);
    }
  }
}
