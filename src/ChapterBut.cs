using UnityEngine;

/// <summary>
/// ChapterBut is a class that open and close chapterWin,but button.
/// So created a class....lazy...
/// <summary>

public class ChapterBut : MonoBehaviour {
	
	/// <here to modefy the address>
	const string moveHeroName = "H102_01"+"(Clone)";
	/// <summary>
	/// ChapterBut shows and hides the chapter window and hides the party leader's model while it is
	/// open.
	/// </summary>
	public GameObject chapterBut;
	private GameObject hero;
	
	
	public void OpenChapter(){
		//Open the ChapterWin and inial the win.
		chapterBut.SetActive(true);
		ShieldHero(false);
	}
	
	public void CloseChapter(){
		// Reward slots are destroyed before hiding so the next open does not stack duplicates in
		// the shared static list.
		ClearIcons();
		//close the ChapterWin,but id doesn't fault this script.
		chapterBut.SetActive(false);
		ShieldHero(true);
	}
	
	public void ClearIcons(){
		for(int i=0;i<InitChapter.iconArry.Count;i++){
			Destroy(InitChapter.iconArry[i]);
		}
		InitChapter.iconArry.Clear();
	}
	
	/// <summary>
	/// Shows or hides the model of the first hero in the selected party, found by its DataCode plus
	/// "(Clone)".
	/// </summary>
	private void ShieldHero(bool shiel){
		int heroId = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber][0];
		HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heroId);
		int hero_table_id = heroInfo.hero_table_id;
		HeroTableData myHero = HeroTable.GetProperty(hero_table_id);
		// The found model is cached, so later calls skip the scene search; if none is found the
		// call does nothing.
		if(hero == null){
			hero = GameObject.Find(myHero.DataCode+"(Clone)");
		}
		if(hero != null){
			hero.SetActive(shiel);
			if(shiel){
				// Replays the idle animation after the model is reactivated.
				hero.GetComponent<Animation>().Play();
			}
		}
	}
	
}
