/*
 * Shows the duel result: kill, death and score numbers under fixed titles, and a model of the
 * selected party's first hero under a dummy object. SetData fills the numbers and rebuilds the
 * model. The confirm button closes this panel and the battle screen, then shows the duel manager
 * again.
 */
using UnityEngine;

public class HeroDuelResultUI : MonoBehaviour {
    public UILabel staticLabel_Result;
    public UILabel staticLabel_Title;
    public UILabel staticLabel_Kill;
    public UILabel staticLabel_Death;
    public UILabel staticLabel_Score;

    public UILabel lbl_Kill;
    public UILabel lbl_Death;
    public UILabel lbl_Score;

    public GameObject _heroObj;
    public GameObject _heroDummy;

    // Use this for initialization
    void Start () {
        staticLabel_Result.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ResultTitle1");
        staticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ResultTitle");
        staticLabel_Kill.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ResultKill");
        staticLabel_Death.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ResultDie");
        staticLabel_Score.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ResultRank");
    }
	
	// Update is called once per frame
	void Update () {
		
	}
    #region UI Function
    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    #endregion

    #region Button Click Function
    /// <summary>
    /// Hiding the battle screen resets the time scale, clears the heroes and loads the town before
    /// the manager screen is shown again.
    /// </summary>
    public void OnClickEnsureBtn() {
        Hide();
        HeroDuelUIManager.Instance.heroDuelBattle.Hide();
        HeroDuelUIManager.Instance.Show();
    }
    #endregion

    public void SetData(int kill, int death, int score) {
        lbl_Kill.text = string.Format("{0}", kill);
        lbl_Death.text = string.Format("{0}", death);
        lbl_Score.text = string.Format("{0}", score);

        CreateMainHero();
    }

    void CreateMainHero() {
        // The model is built from the first hero id of the selected party.
        int partyNum = HeroInven.Instance.HeroInvenData.selectPartyNumber; // 1창의 main
        int[] partyIds = HeroInven.Instance.HeroInvenData.party[partyNum];

        HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyIds[0]);

        HeroTableData heroData = HeroTable.GetProperty(heroInfo.hero_table_id);
        if (heroData != null) {
            string prefabPath = ResourceManager.CharacterPath() + heroData.DataCode;

            // Any model from an earlier result is destroyed first, so repeated SetData calls do
            // not stack models.
            if (_heroObj != null)
                GameObject.Destroy(_heroObj);

            // The retrieved prefab is only the template; AddChild makes the instance under the
            // dummy, and _heroObj then refers to that instance.
            _heroObj = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);
            _heroObj = NGUITools.AddChild(_heroDummy, _heroObj);

            // Scaled by 180 on each axis, and the particle scale below uses the same factor so
            // effects match the model.
            _heroObj.transform.localScale = new Vector3(180, 180, 180);
            _heroObj.transform.eulerAngles = new Vector3(0, 180, 0);

            UICharacter uiCharacter = _heroObj.AddComponent<UICharacter>();
            uiCharacter.SetParticleScale(180f);

            // A NavMeshAgent, when the prefab has one, is turned off for this display model.
            NavMeshAgent navmesh = uiCharacter.GetComponent<NavMeshAgent>();
            if (navmesh != null)
                navmesh.enabled = false;

            uiCharacter.PlayAnimation("stand1");
        }
    }
}
