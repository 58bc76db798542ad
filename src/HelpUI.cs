/*
 * Drives a singleton help window with two scrolling lists and a detail pane. The lists are a
 * vertical list of main categories and a horizontal list of pages within the selected category,
 * and the pane shows text plus a downloaded image. Setup resolves the requested page id, loads
 * both lists from the help table, binds pooled slots and places each scroll camera; the page
 * refresh then restarts the coroutine that fills the pane. Update recycles slots as a camera is
 * dragged, so only ten rows and seven tiles exist while start and last indices track which entries
 * they show. Main categories match _activeHelpID on id/100, pages on the exact id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HelpUI : MonoBehaviour {
    /// <summary>
    /// Pooled slot counts: ten main-category rows and seven page tiles are created once, then
    /// rebound or recycled one for one, so the count stays fixed.
    /// </summary>
    private const int SLOT_MAIN_MAX = 10;
    private const int SLOT_SUB_MAX = 7;

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own GameObject in Awake.
    /// </summary>
    public static HelpUI Instance = null;
    public DownloadSprite _helpImage = null;
    public UITexture _helpImageSize = null;
    public UILabel _helpDescription = null;
    public UILabel _txtHelpName = null;

    private HelpTableData[] _mainCategoryDatas = null;
    private HelpTableData[] _subCategoryDatas = null;
    /// <summary>
    /// Page being shown. Main slots compare it by id/100, page tiles by exact match, and
    /// LoadHelpContents looks it up in _subCategoryDatas.
    /// </summary>
    private int _activeHelpID = 0;

    // Main Category
    private int _mainStartSlot = 0;
    /// <summary>
    /// _mainStartSlot and _mainLastSlot bound the half-open range of _mainCategoryDatas indices
    /// bound to slots. For example, start 8 and last 18 means entries 8 to 17 are shown. Update
    /// slides both by one each time it recycles a row.
    /// </summary>
    private int _mainLastSlot = 0;
    /// <summary>
    /// Row pitch in pixels, set by CreateMainSlot. It drives slot placement, camera offsets and the
    /// recycle thresholds in Update.
    /// </summary>
    private int _mainPrefabHeight = 0;
    /// <summary>
    /// True while UpdateMainSlot rebinds the list. Update skips all recycling while either this
    /// flag or the sub flag is set.
    /// </summary>
    private bool _isMainUpdateScroll = false;
    public GameObject _mainSlotRoot = null;
    public GameObject _mainSlotPrefab = null;
    public UIDraggableCamera _mainScrollCam = null;
    private List<HelpMainCategorySlot> _mainSlotList = null;

    // Sub Category
    private int _subStartSlot = 0;
    /// <summary>
    /// Same half-open window as the main list, over _subCategoryDatas.
    /// </summary>
    private int _subLastSlot = 0;
    /// <summary>
    /// Column pitch in pixels, set by CreateSubSlot.
    /// </summary>
    private int _subPrefabWidth = 0;
    private bool _isSubUpdateScroll = false;
    public GameObject _subSlotRoot = null;
    public GameObject _subSlotPrefab = null;
    public UIDraggableCamera _subScrollCam = null;
    private List<HelpSubCategorySlot> _subSlotList = null;

    // TopInfo
    private bool _isTopInfo = false;

    /// <summary>
    /// Hides at once so the window starts closed. _isTopInfo is still false here, so this Hide does
    /// not show TopInfoUI.
    /// </summary>
    private void Awake() {
        if (Instance != null) {
            GameObject.Destroy(this.gameObject);
            return;
        }

        Instance = this;

        this.Hide();
    }

    private void Start() {
        Localization();
    }

    /// <summary>
    /// Overwrites the label only when the lookup returns text; otherwise the prefab's own text
    /// stays.
    /// </summary>
    private void Localization() {
        string strValue = string.Empty;

        strValue = InGameMessageTable.GetPropertyFromLanguage("HelpUI_txtHelpName");
        if (!string.IsNullOrEmpty(strValue)) _txtHelpName.text = strValue;
    }

    /// <summary>
    /// Records whether TopInfoUI was visible and hides it. Hide then restores it only when this
    /// window was the one that hid it.
    /// </summary>
    public void Show() {
        if (TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf) {
            _isTopInfo = true;
            TopInfoUI.Instance.Hide();
        } else {
            _isTopInfo = false;
        }
        this.gameObject.SetActive(true);
    }

    public void Hide() {
        if (_isTopInfo && TopInfoUI.Instance != null) {
            _isTopInfo = false;
            TopInfoUI.Instance.Show();
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loads the common-group categories once. The array is fetched only after the help table list
    /// exists and is kept after the first non-null result.
    /// </summary>
    private bool UpdateMainCategoryData() {
        if (_mainCategoryDatas == null && Table<HelpTableData>.DataList != null) {
            _mainCategoryDatas = HelpTable.GetCategoryDatasFromGroup((int)HelpTableData.GROUP.COMMON);
        }

        return (_mainCategoryDatas != null);
    }

    /// <summary>
    /// Clears the previous page list first, so a false return always leaves _subCategoryDatas null.
    /// That happens for a non-positive id, an unloaded table, an id not in the table, or an empty
    /// result. Otherwise it holds what the table returns for tableID's group.
    /// </summary>
    private bool UpdateSubCategoryData(int tableID) {
        _subCategoryDatas = null;

        if (0 < tableID && Table<HelpTableData>.DataList != null) {
            HelpTableData mainData = Table<HelpTableData>.GetProperty(tableID);

            if (mainData != null) {
                _subCategoryDatas = HelpTable.GetCategoryDatasFromGroup(mainData.Group);

                if (_subCategoryDatas.Length <= 0) _subCategoryDatas = null;
            }
        }

        return (_subCategoryDatas != null);
    }

    /// <summary>
    /// Does nothing for ids of zero or less, not even showing the window. Slots are created on
    /// first use and rebound on every call, and RefreshSubSlot at the end starts loading the pane.
    /// </summary>
    public void Setup(int tableID) {
        if (0 < tableID) {
            // An unknown id falls back to the first getting-started page. The slots are refreshed
            // with the resolved id.
            if (Array.Exists(Table<HelpTableData>.DataList, data => data.id == tableID)) {
                _activeHelpID = tableID;
            } else {
                _activeHelpID = (int)HelpTableData.ID.GETTINGSTARTED_01;
            }

            Show();

            // The pool must exist before UpdateMainSlot, which indexes _mainSlotList directly.
            if (UpdateMainCategoryData()) {
                if (_mainSlotList == null) {
                    CreateMainSlot();
                } 

                UpdateMainSlot();
                RefreshMainSlot(_activeHelpID);
            }

            if (UpdateSubCategoryData(_activeHelpID)) {
                if (_subSlotList == null) {
                    CreateSubSlot();
                }

                UpdateSubSlot();
                RefreshSubSlot(_activeHelpID);
            }
        }
    }

    /// <summary>
    /// Highlights every main slot in the same hundred-block as tableID and clears the rest. For
    /// example, 305 selects slots whose ids are 300 or 312.
    /// </summary>
    private void RefreshMainSlot(int tableID) {
        if (0 < tableID) {
            if (_mainSlotList != null && 0 < _mainSlotList.Count) {
                for (int index = 0; index < _mainSlotList.Count; ++index) {
                    if (_mainSlotList[index] != null) {
                        if (_mainSlotList[index].GetID()/100 == (tableID/100)) {
                            _mainSlotList[index].Select();
                        }
                        else {
                            _mainSlotList[index].UnSelect();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the fixed pool of rows under _mainSlotRoot, each named with its creation index. Rows
    /// stay inactive until UpdateMainSlot binds data to them.
    /// </summary>
    private void CreateMainSlot() {
        GameObject newSlotObject = null;

        _mainSlotList = new List<HelpMainCategorySlot>();

        for (int slot = 0; slot < SLOT_MAIN_MAX; ++slot) {
            newSlotObject = NGUITools.AddChild(_mainSlotRoot, _mainSlotPrefab);
            newSlotObject.name = string.Format("{0}HelpMainCategorySlot", slot);

            HelpMainCategorySlot newSlot = newSlotObject.GetComponent<HelpMainCategorySlot>();
            _mainSlotList.Add(newSlot);

            newSlot.gameObject.SetActive(false);
        }

        // Row pitch used by every position calculation below and in Update.
        _mainPrefabHeight = 68;
    }

    /// <summary>
    /// Rebinds the pool to a window of entries around the active category and places the camera so
    /// that category is in view.
    /// </summary>
    public void UpdateMainSlot() {
        _isMainUpdateScroll = true;

        if (_mainScrollCam != null) {
            SpringPosition springPosition = _mainScrollCam.GetComponent<SpringPosition>();
            // Removes any running spring on the camera so it cannot pull the camera away from the
            // position set below.
            if (springPosition != null) DestroyImmediate(springPosition);
        }

        // Index of the active page's category, matched by id/100; -1 when nothing matches.
        int findID = Array.FindIndex(_mainCategoryDatas, main => main.id / 100 == _activeHelpID / 100);

        // Picks the window: near the top it starts at entry 0, in the middle it starts two rows
        // above the active entry, and near the end it covers the last ten. The middle and end
        // cases set y to -(68*2)+5 = -131, between Update's thresholds of -68 and -136, so nothing
        // recycles at once. With 20 entries, index 10 starts the window at 8; index 15 starts it
        // at 10, showing 10 to 19.
        int middleSlot = 8;

        if (_mainCategoryDatas.Length <= SLOT_MAIN_MAX || findID < middleSlot) {
            // An index of -1 matches neither branch, so the camera keeps its position.
            if (0 <= findID && findID < middleSlot) {
                _mainScrollCam.transform.localPosition = Vector3.zero;
            } else if (middleSlot <= findID && findID < SLOT_MAIN_MAX) {
                // For index 8 or 9, the camera drops (index-7) rows. For example, index 9 gives
                // -(68*2)+5 = -131.
                _mainScrollCam.transform.localPosition = new Vector3(0, -(_mainPrefabHeight * (findID - (middleSlot - 1))) + 5, 0);
            }

            findID = 0;
        } else if (findID <= _mainCategoryDatas.Length - middleSlot) {
            _mainScrollCam.transform.localPosition = new Vector3(0, -(_mainPrefabHeight * 2) + 5, 0);
            findID = findID - 2;
        } else {
            _mainScrollCam.transform.localPosition = new Vector3(0, -(_mainPrefabHeight * (SLOT_MAIN_MAX - middleSlot)) + 5, 0);
            findID = _mainCategoryDatas.Length - middleSlot - 2;
        }

        _mainStartSlot = findID;
        _mainLastSlot = findID;

        // Binds slot i to entry start+i while entries remain and hides the rest. _mainLastSlot
        // ends one past the last bound entry.
        for (int slot = 0; slot < _mainSlotList.Count; ++slot) {
            if (slot < _mainCategoryDatas.Length && _mainLastSlot < _mainCategoryDatas.Length) {
                _mainSlotList[slot].gameObject.SetActive(true);
                _mainSlotList[slot].transform.localPosition = new Vector3(0, slot * -_mainPrefabHeight, 0);
                _mainSlotList[slot].UpdateSlot(_mainCategoryDatas[_mainLastSlot]);

                if (_mainSlotList[slot].gameObject.activeSelf == false)
                    _mainSlotList[slot].gameObject.SetActive(true);

                _mainLastSlot++;
            } else {
                _mainSlotList[slot].gameObject.SetActive(false);
            }
        }

        // A zero y scale stops drags from moving the camera vertically when all entries fit in
        // eight rows.
        if (_mainCategoryDatas.Length <= middleSlot) {
            _mainScrollCam.scale.y = 0f;
        } else {
            _mainScrollCam.scale.y = 1f;
        }

        _isMainUpdateScroll = false;
    }

    /// <summary>
    /// Same pooling as CreateMainSlot, with seven page tiles laid out horizontally.
    /// </summary>
    private void CreateSubSlot() {
        GameObject newSlotObject = null;

        _subSlotList = new List<HelpSubCategorySlot>();

        for (int slot = 0; slot < SLOT_SUB_MAX; ++slot) {
            newSlotObject = NGUITools.AddChild(_subSlotRoot, _subSlotPrefab);
            newSlotObject.name = string.Format("{0}HelpSubCategorySlot", slot);

            HelpSubCategorySlot newSlot = newSlotObject.GetComponent<HelpSubCategorySlot>();
            _subSlotList.Add(newSlot);

            newSlot.gameObject.SetActive(false);
        }

        _subPrefabWidth = 190;
    }

    /// <summary>
    /// Horizontal twin of UpdateMainSlot. It matches the exact page id, uses a middle of five, and
    /// offsets x by (190*2)-5 = 375, between Update's thresholds of 190 and 380. With 12 pages,
    /// index 6 starts the window at 4; index 9 starts it at 12-5-2 = 5, showing 5 to 11.
    /// </summary>
    public void UpdateSubSlot() {
        _isSubUpdateScroll = true;

        if (_subScrollCam != null) {
            SpringPosition springPosition = _subScrollCam.GetComponent<SpringPosition>();
            if (springPosition != null) DestroyImmediate(springPosition);
        }

        int findID = Array.FindIndex(_subCategoryDatas, sub => sub.id == _activeHelpID);

        int middleSlot = 5;

        if (_subCategoryDatas.Length <= SLOT_SUB_MAX || findID < middleSlot) {
            if (0 <= findID && findID < middleSlot) {
                _subScrollCam.transform.localPosition = Vector3.zero;
            } else if (middleSlot <= findID && findID < SLOT_MAIN_MAX) {
                _subScrollCam.transform.localPosition = new Vector3((_subPrefabWidth * (findID - (middleSlot - 1))) - 5, 0, 0);
            }

            findID = 0;
        } else if (findID <= _subCategoryDatas.Length - middleSlot) {
            _subScrollCam.transform.localPosition = new Vector3((_subPrefabWidth * 2) - 5, 0, 0);
            findID = findID - 2;
        } else {
            _subScrollCam.transform.localPosition = new Vector3((_subPrefabWidth * (SLOT_SUB_MAX - middleSlot)) - 5, 0, 0);
            findID = _subCategoryDatas.Length - middleSlot - 2;
        }

        _subStartSlot = findID;
        _subLastSlot = findID;

        // Tiles sit at positive multiples of the width, matching a camera whose x grows as the row
        // scrolls right.
        for (int slot = 0; slot < _subSlotList.Count; ++slot) {
            if (slot < _subCategoryDatas.Length && _subLastSlot < _subCategoryDatas.Length) {
                _subSlotList[slot].gameObject.SetActive(true);
                _subSlotList[slot].transform.localPosition = new Vector3(slot * _subPrefabWidth, 0, 0);
                _subSlotList[slot].UpdateSlot(_subCategoryDatas[_subLastSlot]);

                if (_subSlotList[slot].gameObject.activeSelf == false)
                    _subSlotList[slot].gameObject.SetActive(true);

                _subLastSlot++;
            } else {
                _subSlotList[slot].gameObject.SetActive(false);
            }
        }

        if (_subCategoryDatas.Length <= middleSlot) {
            _subScrollCam.scale.x = 0f;
        } else {
            _subScrollCam.scale.x = 1f;
        }

        _isSubUpdateScroll = false;
    }

    /// <summary>
    /// Highlights the tile whose id equals tableID, then restarts the pane load. Stopping by name
    /// first leaves only the latest request running. Nothing happens until the page tiles exist.
    /// </summary>
    public void RefreshSubSlot(int tableID) {
        if (0 < tableID) {
            if (_subSlotList != null && 0 < _subSlotList.Count) {
                for (int index = 0; index < _subSlotList.Count; ++index) {
                    if (_subSlotList[index] != null) {
                        if (_subSlotList[index].GetID() == tableID) {
                            _subSlotList[index].Select();
                        } else {
                            _subSlotList[index].UnSelect();
                        }
                    }
                }

                // StopCoroutine with a string stops only coroutines started with the string
                // overload, so both calls must keep using the name.
                StopCoroutine("LoadHelpContents");
                StartCoroutine("LoadHelpContents");
            }
        }
    }

    /// <summary>
    /// Escape closes the window. The rest recycles slots as the scroll cameras drift. Two pitches
    /// past the start, the leading slot is destroyed, a slot for the next entry is appended, and
    /// the camera jumps back one pitch so the content seems not to move. Within one pitch of the
    /// start, with earlier entries left, the reverse happens.
    /// </summary>
    public void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (this.gameObject.activeSelf) {
                Instance.OnClickClose();
            }
        }

        if (!_isMainUpdateScroll && !_isSubUpdateScroll) {
            // The main list scrolls toward negative y. With the camera at -140 and more entries
            // below, it moves to -72, entry _mainLastSlot is appended and the first row is
            // dropped.
            if (_mainLastSlot < _mainCategoryDatas.Length) {
                if (_mainScrollCam.transform.localPosition.y <= -_mainPrefabHeight * 2) {
                    _mainScrollCam.transform.localPosition = new Vector3(0,  _mainScrollCam.transform.localPosition.y + _mainPrefabHeight, 0);

                    Destroy(_mainSlotList[0].gameObject);
                    _mainSlotList.RemoveAt(0);

                    _mainStartSlot++;
                
                    GameObject newSlotObject = NGUITools.AddChild(_mainSlotRoot, _mainSlotPrefab);
                    HelpMainCategorySlot newSlot = newSlotObject.GetComponent<HelpMainCategorySlot>();

                    newSlot.UpdateSlot(_mainCategoryDatas[_mainLastSlot]);
                    _mainSlotList.Add(newSlot);
                    _mainLastSlot++;

                    // Every row is repositioned by its new list index and reselected, so the new
                    // slot also gets the active highlight.
                    for (int index = 0; index < _mainSlotList.Count; ++index) {
                        _mainSlotList[index].transform.localPosition = new Vector3(0, index * -_mainPrefabHeight, 0);

                        if (_activeHelpID/100 == _mainSlotList[index].GetID()/100) {
                            _mainSlotList[index].Select();
                        } else {
                            _mainSlotList[index].UnSelect();
                        }
                    }
                }
            }

            // Scrolling back up: at -68 or above with earlier entries left, the last row is
            // dropped and entry _mainStartSlot-1 is inserted at the top. The camera then moves one
            // pitch down to compensate.
            if (_mainStartSlot > 0) {
                if (_mainScrollCam.transform.localPosition.y >= -_mainPrefabHeight) {
                    _mainScrollCam.transform.localPosition = new Vector3(0, _mainScrollCam.transform.localPosition.y - _mainPrefabHeight, 0);

                    Destroy(_mainSlotList[_mainSlotList.Count - 1].gameObject);
                    _mainSlotList.RemoveAt(_mainSlotList.Count - 1);

                    _mainLastSlot--;
                    _mainStartSlot--;

                    GameObject newSlotObject = NGUITools.AddChild(_mainSlotRoot, _mainSlotPrefab);
                    HelpMainCategorySlot newSlot = newSlotObject.GetComponent<HelpMainCategorySlot>();

                    newSlot.UpdateSlot(_mainCategoryDatas[_mainStartSlot]);
                    _mainSlotList.Insert(0, newSlot);

                    for (int index = 0; index < _mainSlotList.Count; ++index) {
                        _mainSlotList[index].transform.localPosition = new Vector3(0, index * -_mainPrefabHeight, 0);

                        if (_activeHelpID/100 == _mainSlotList[index].GetID()/100) {
                            _mainSlotList[index].Select();
                        } else {
                            _mainSlotList[index].UnSelect();
                        }
                    }
                }
            }

            // The page list is null-checked because a category can yield no pages. The tile row
            // scrolls toward positive x.
            if (_subCategoryDatas != null && _subLastSlot < _subCategoryDatas.Length) {
                if (_subScrollCam.transform.localPosition.x >= _subPrefabWidth * 2) {
                    _subScrollCam.transform.localPosition = new Vector3(_subScrollCam.transform.localPosition.x - _subPrefabWidth, 0, 0);

                    Destroy(_subSlotList[0].gameObject);
                    _subSlotList.RemoveAt(0);

                    _subStartSlot++;

                    GameObject newSlotObject = NGUITools.AddChild(_subSlotRoot, _subSlotPrefab);
                    HelpSubCategorySlot newSlot = newSlotObject.GetComponent<HelpSubCategorySlot>();

                    newSlot.UpdateSlot(_subCategoryDatas[_subLastSlot]);
                    _subSlotList.Add(newSlot);
                    _subLastSlot++;

                    for (int index = 0; index < _subSlotList.Count; ++index) {
                        _subSlotList[index].transform.localPosition = new Vector3(index * _subPrefabWidth, 0, 0);

                        if (_activeHelpID == _subSlotList[index].GetID()) {
                            _subSlotList[index].Select();
                        } else {
                            _subSlotList[index].UnSelect();
                        }
                    }
                }
            }

            // Mirror of the step above for scrolling left, at x of 190 or less.
            if (_subCategoryDatas != null && _subStartSlot > 0) {
                if (_subScrollCam.transform.localPosition.x <= _subPrefabWidth) {
                    _subScrollCam.transform.localPosition = new Vector3(_subScrollCam.transform.localPosition.x + _subPrefabWidth, 0, 0);

                    Destroy(_subSlotList[_subSlotList.Count - 1].gameObject);
                    _subSlotList.RemoveAt(_subSlotList.Count - 1);

                    _subLastSlot--;
                    _subStartSlot--;

                    GameObject newSlotObject = NGUITools.AddChild(_subSlotRoot, _subSlotPrefab);
                    HelpSubCategorySlot newSlot = newSlotObject.GetComponent<HelpSubCategorySlot>();

                    newSlot.UpdateSlot(_subCategoryDatas[_subStartSlot]);
                    _subSlotList.Insert(0, newSlot);

                    for (int index = 0; index < _subSlotList.Count; ++index) {
                        _subSlotList[index].transform.localPosition = new Vector3(index * _subPrefabWidth, 0, 0);

                        if (_activeHelpID == _subSlotList[index].GetID()) {
                            _subSlotList[index].Select();
                        } else {
                            _subSlotList[index].UnSelect();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes tableID+1 the active page; for example, a call with 200 opens page 201. That id
    /// selects the main highlight by its hundred-block and picks the group for the page list. The
    /// main list itself is not rebound.
    /// </summary>
    public void OnMainCategorySlot(int tableID) {
        if (0 < tableID) {
            _activeHelpID = tableID = tableID + 1;

            RefreshMainSlot(tableID);

            if (UpdateSubCategoryData(tableID)) {
                if (_subSlotList == null) {
                    CreateSubSlot();
                }

                UpdateSubSlot();
                RefreshSubSlot(tableID);
            }
        }
    }

    /// <summary>
    /// Only the page changes; the main highlight and the page list stay as they are.
    /// </summary>
    public void OnSubCategorySlot(int tableID) {
        if (0 < tableID) {
            _activeHelpID = tableID;

            RefreshSubSlot(tableID);
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then looks up _activeHelpID in the page list; if it isn't
    /// there, the pane keeps its old content. An empty description falls back to the localized
    /// in-preparation text, then to an empty string.
    /// </summary>
    IEnumerator LoadHelpContents() {
        yield return new WaitForEndOfFrame();

        if (_helpDescription != null && _helpImage != null && _helpImageSize != null) {
            for (int idx = 0; idx < _subCategoryDatas.Length; ++idx) {
                if (_subCategoryDatas[idx].id == _activeHelpID) {
                    string readDescription = _subCategoryDatas[idx].Description;
                    if (!string.IsNullOrEmpty(readDescription)) {
                        _helpDescription.text = readDescription;
                    } else {
                        readDescription = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation");
                        if (!string.IsNullOrEmpty(readDescription)) {
                            _helpDescription.text = readDescription;
                        } else {
                            _helpDescription.text = string.Empty;
                        }
                    }

                    // Image URL: the download root from the login info, then png, the language's
                    // CDN folder, and the image name with a .png extension.
                    string assetPath = string.Format("{0}/png/{1}/{2}.png",
                                    ClientSocket.Instance.clientLoginInfo.downloadURL,
                                    LanguageManager.GetCdnFolder(),
                                    _subCategoryDatas[idx].ImageName);

                    // Passes the width and height of _helpImageSize as the target size.
                    _helpImage.SetTexture(assetPath, new Vector2(_helpImageSize.width, _helpImageSize.height));

                    break;
                }
            }
        }

    }

    /// <summary>
    /// Goes through Hide so TopInfoUI comes back if this window hid it.
    /// </summary>
    public void OnClickClose() {
        this.Hide();
    }
}
