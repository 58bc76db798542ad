/*
 * One floor button in the layer list: Setup labels it from the layer table, marks it when it is
 * the player's current layer and shows its earned stars from CurInfo.
 */
using UnityEngine;

public class GhostTrainLayerBtn : MonoBehaviour
{
    public UILabel lbl_layerName;
    public GameObject Obj_select;
    public GameObject obj_curLayer;

    public UnityEngine.GameObject stars;
    public UnityEngine.GameObject[] darkStars;

    /// <summary>
    /// Floor number, starting at 1, passed to ClickLayerBtns when the button is clicked.
    /// </summary>
    private int _layNum = 0;
    public int layerNum
    {
        get { return _layNum; }
        set { _layNum = value; }
    }
    bool isCurLayer = false;
	

	void Start ()
    {
	   
	}
	
	
	void Update ()
    {
	
	}

    public void Setup(int floor)
    {
        lbl_layerName.text = string.Format("{0}", Table<HeroPagodaTableData>.GetProperty(floor).Name);
        layerNum = floor;
        isCurLayer = (floor == GhostTrainUIManager.Instance.CurLayerNum);
        obj_curLayer.SetActive(isCurLayer);
        Obj_select.SetActive(isCurLayer);

        if (GhostTrainUIManager.Instance.CurInfo != null)
        {
            // Floors past the length of the layer record have no stars. A floor uses layer[floor -
            // 1], because floors start at 1.
            if (GhostTrainUIManager.Instance.CurInfo.layer.Length < floor)
            {
                stars.SetActive(false);
            }
            else
            {
                stars.SetActive(true);
                for (int i = 0; i <darkStars.Length; i++)
                {
                    // Darkens every star slot at or past the earned count: with 2 stars and 3
                    // slots, only slot index 2 is dark.
                    darkStars[i].SetActive(i >= GhostTrainUIManager.Instance.CurInfo.layer[floor - 1].star);
                }
            }
        }
    }

    /// <summary>
    /// Changes only the selection marker; the current-layer marker set in Setup stays as it was.
    /// </summary>
    public void SetupSelected(bool isSelect)
    {
        isCurLayer = isSelect;
        Obj_select.SetActive(isCurLayer);
    }

    public void OnClickLayerBtn()
    {
        GhostTrainUIManager.Instance.ghostTrainReady.ClickLayerBtns(layerNum);    
    }
}
