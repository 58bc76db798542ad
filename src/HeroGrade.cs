using UnityEngine;

public class HeroGrade : MonoBehaviour {

	[SerializeField] GameObject[] stars=null;
	[SerializeField] UITable starRoot = null;
	int grade = 0;

    /// <summary>
    /// 영웅 옆에 별 갯수에 따라서 centre - pivot을 조정해준다.
    /// </summary>
    int[] rootPosX = new int[]{103, 78, 62, 45, 30, 0};
	void Start () {
	
	}
	
	void Update () {
	
	}

    public void Setup(int _grade)
    {
        this.grade = _grade;
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < grade)
            {
                stars[i].SetActive(true);
            }
            else
            {
                stars[i].SetActive(false);
            }
        }
        RepositionRoot();
    }

    void RepositionRoot()
    {
        // Grade 0 leaves the root where it was, and a grade above 6 uses the last rootPosX entry.
        if (grade > 0)
        {
            starRoot.transform.localPosition = new Vector3(rootPosX[Mathf.Min(grade, rootPosX.Length) - 1], 0, 0);
            starRoot.repositionNow = true;
        }
    }
}
