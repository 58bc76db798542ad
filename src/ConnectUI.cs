/*
 * Shows and hides a connection-wait overlay through ShowConectUI; when ClientSocket.IsSEA is true,
 * the first show hides the overlay's first child and reveals it only after a delay read from a
 * table.
 */
using UnityEngine;
using System.Collections;

public class ConnectUI : MonoBehaviour {

	public static ConnectUI Instance		= null;

	public bool isFirst;

	void Awake()
	{
		if( Instance )
		{
			// A later copy only returns; it is not destroyed.
			return;
		}
		
		Instance			= this;
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		isFirst = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Show() {
	    
	}

	public void Hide() {
	    
	}   

	public void ShowConectUI(bool bShow)
	{
		if (bShow == false)
		{
			// Hiding is skipped while any packet still waits for a reply; isFirst is reset only on
			// an actual hide, so the next show delays again.
			if(PacketManager.Instance && PacketManager.Instance._recvWaitPacketSeq.Count > 0)
				return;

			isFirst = true;
		}

		gameObject.SetActive(bShow);
		if(bShow)
		{
			if(ClientSocket.Instance.IsSEA)
			{
				if(isFirst)
				{
					gameObject.transform.GetChild(0).gameObject.SetActive(false);
					StartCoroutine("Delay");
				}
			}
		}
	}

	IEnumerator Delay()
	{
		// Note is read as milliseconds: 1500 waits 1.5 seconds.
		yield return new WaitForSeconds(Table<GlobalTableData>.GetProperty("BeginLoading").Note / 1000f);
		isFirst = false;
		gameObject.transform.GetChild(0).gameObject.SetActive(true);
	}

	public void HideFromMessageBox(){
		gameObject.SetActive(false);
	}
}
