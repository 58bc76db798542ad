/*
 * Shows a UI panel with one child "stage" object visible at a time. Show marks the panel active,
 * hides every stage and enables the GameObject; Hide reverses the flag and disables it.
 * SwitchStage picks a stage by a 1-based number, records it in _stageNum and then calls the
 * Initiate hook so subclasses can react to the new stage. OnUpdateStart and OnUpdateFinish toggle
 * a flag that subclasses read through IsUpdate.
 */
using UnityEngine;

public class HeroUIEquipBase : MonoBehaviour {

    private bool _active = false;
    private bool _isUpdate = false;

    public GameObject[] _stages = null;
    protected int _stageNum = 0;

    protected bool IsUpdate
    {
        get { return _isUpdate; }
    }

    public bool IsActive
    {
        get { return _active; }
    }

    public virtual void Show()
    {
        _active = true;
        ClearStage();

        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        _active = false;

        gameObject.SetActive(false);
    }

    protected virtual void Initiate()
    {
    }

    /// <summary>
    /// stageNum is 1-based: with three stages, SwitchStage(2) activates _stages[1] and hides
    /// indices 0 and 2. Values 0 or 4 only log a message and leave _stageNum and the stages
    /// unchanged. Initiate is called only after a valid switch, once _stageNum already holds the
    /// new value.
    /// </summary>
    protected virtual void SwitchStage(int stageNum)
    {
        if (_stages != null)
        {
            int stageSize = _stages.Length;
            if (0 < stageNum && stageNum <= stageSize)
            {
                for (int i = 0; i < stageSize; ++i)
                {
                    if (i == (stageNum - 1))
                    {
                        _stages[i].SetActive(true);
                        _stageNum = stageNum;
                    }
                    else
                    {
                        if (_stages[i].activeSelf)
                        {
                            _stages[i].SetActive(false);
                        }
                    }
                }

                Initiate();
            }
            else
            {
                Debug.Log(string.Format("There is no stage number [{0}]", stageNum));
            }
        }
        else
        {
            Debug.Log("At least one of stage, please add stage");
        }
    }

    /// <summary>
    /// Hides every stage but leaves _stageNum as it was, so after Show no stage is visible until
    /// SwitchStage is called.
    /// </summary>
    private void ClearStage()
    {
        if (_stages != null)
        {
            if (0 < _stages.Length)
            {
                for (int i = 0; i < _stages.Length; ++i)
                {
                    if (_stages[i].activeSelf)
                    {
                        _stages[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// IsUpdate reads false from here until OnUpdateFinish is called.
    /// </summary>
    protected void OnUpdateStart()
    {
        _isUpdate = false;
    }

    protected void OnUpdateFinish()
    {
        _isUpdate = true;
    }

}
