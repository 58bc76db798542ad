/*
 * Keeps one persistent UI manager that holds references to the game's NGUI panels and UI roots.
 * Awake makes the first instance the shared Instance and keeps it and its three UI roots across
 * scene loads. Start then hides the quest lobby, shop, mail, picture book, hero and common panels.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
	public static UIManager Instance;
		public UIPanel _questLobbyUI;
		public UIPanel _shopUI;
		public UIPanel _mailUI;
		public UIPanel _pictureBookUI;
		public UIPanel _heroUI;
		public UIPanel _dailyRewardUI;
		public UIPanel _commonUI;
		public UIRoot _nguiLayerUIRoot;
		public UIRoot _popupLayerUIRoot;
		public UIRoot _messageBoxLayerUIRoot;
		public UIPanel _loadingUI;
	
	void Awake()
	{
		// A later copy is destroyed before it can replace Instance or touch the shared roots.
		if(Instance) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
		DontDestroyOnLoad(_nguiLayerUIRoot.gameObject);	
		DontDestroyOnLoad(_popupLayerUIRoot.gameObject);	
		DontDestroyOnLoad(_messageBoxLayerUIRoot.gameObject);	
	}

	// Use this for initialization
	void Start () 
	{
		NGUITools.SetActive(_questLobbyUI.gameObject, false);
		NGUITools.SetActive(_shopUI.gameObject, false);
		NGUITools.SetActive(_mailUI.gameObject, false);
		NGUITools.SetActive(_pictureBookUI.gameObject, false);
		NGUITools.SetActive(_heroUI.gameObject, false);
		NGUITools.SetActive(_commonUI.gameObject, false);
	}
	
	// Update is called once per frame
	void Update () {
	}
	void LateUpdate()
	{
	}
}
