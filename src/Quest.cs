using UnityEngine;

public class Quest : MonoBehaviour
{
    private int _questID;




	// Use this for initialization
	void Start ()
    {
	
	}

    /// <summary>
    /// Stores the ID even when its data is missing, then only logs.
    /// </summary>
    private void LoadAdventure(int adventureID)
    {
        _questID = adventureID;
        var data = Table<QuestTableData>.GetProperty(_questID);
        if (data == null)
        {
            NativeDebug.LogError("QuestTableData Not Found : ID = " + _questID);
            return;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
