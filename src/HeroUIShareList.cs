/*
 * Singleton hero share list state that opens or closes the HeroUIShare view, acting only when both
 * the manager and UI references are set. Awake keeps the first instance and destroys any later
 * duplicate GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroUIShareList : HeroUIStateBase
{
    #region Instance
    public static HeroUIShareList Instance;
    #endregion

    #region Variable
    public HeroUIManager _manager;
    public HeroUIShare _ui;
    [SerializeField]
    public HeroInfo[] _heroDatas;
    public List<GameObject> _selectedCards = new List<GameObject>();
    #endregion

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    void OnEnable()
    {
    }
    protected override void Start()
    {
        base.Start();
    }

    #region Show - Hide
    public override void Show()
    {
        base.Show();
        if (_manager != null && _ui != null)
        {
            if (_ui.gameObject.activeSelf == false)
            {
                NGUITools.SetActiveSelf(_ui.gameObject, true);
            }
        }
    }
    public override void Hide()
    {
        if (_manager != null && _ui != null)
        {
            if (_ui.gameObject.activeSelf == true)
            {
                // Base Hide runs only when the view is visible, so with a hidden view or missing
                // references the inherited active flag stays true.
                base.Hide();
                
                _ui.gameObject.SetActive(false);
            }
        }
    }
    #endregion
}
