/*
 * Shows a four-page explanation of the element attributes with localized titles and tips. Pages
 * change with the next and previous buttons or with a horizontal swipe on the background. Show
 * hides the hero UI and top bar while the panel is open, and closing brings them back.
 */
using UnityEngine;
using System;

public class ElementExplainUI : MonoBehaviour
{
    public static ElementExplainUI Instance;

    // 다음/이전 버튼.
    public UIButton NextButton;
    public UIButton PrevButton;

    public UILabel[] titlesLabel;
    // 설명 텍스트.
    public UILabel[] tipsLabel;

    // 각 속성들.
    public GameObject[] Attributes;

    private bool _isMouseDown = false;
    private Vector3 _mouseDownStartPos = new Vector3(0.0f, 0.0f, 0.0f);

    private enum AttributeType
    {
        Attribute1,
        Attribute2,
        Attribute3,
        Attribute4
    }

    /// <summary>
    /// The panel hides itself on load whether or not it became the singleton.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        this.gameObject.SetActive(false);
    }

    private void Start()
    {
        this.Localization();
    }

    /// <summary>
    /// Title and tip keys line up by index with the label arrays; a null label is skipped with a
    /// log entry.
    /// </summary>
    public void Localization()
    {
        // 제목 텍스트.
        string[] t_titles = new string[4] { "_staticLabel_Attribute_Title1", "_staticLabel_Attribute_Title2",
                                             "_staticLabel_Attribute_Title3", "_staticLabel_Attribute_Title4" };

        // 설명 텍스트.
        string[] t_text = new string[4] {"_staticLabel_Attribute_Tip1", "_staticLabel_Attribute_Tip2",
                                          "_staticLabel_Attribute_Tip3", "_staticLabel_Attribute_Tip4"};


        // 제목.
        for (int i = 0; i < this.titlesLabel.Length; ++i)
        {
            if (this.titlesLabel[i] != null && t_titles[i] != null)
            {
                this.titlesLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(t_titles[i]);
            }
            else
            {
                Debug.Log(String.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        // 설명.
        for (int i = 0; i < this.tipsLabel.Length; ++i)
        {
            if (this.tipsLabel[i] != null && t_text[i] != null)
            {
                this.tipsLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(t_text[i]);
            }
            else
            {
                Debug.Log(String.Format("※ Localization Failed : Index [{0}]", i));
            }
        }
    }

    /// <summary>
    /// Hero UI and top bar are hidden only when the hero UI is active. The explanation always opens
    /// on the first page.
    /// </summary>
    public void Show()
    {
        if (HeroUIManager.Instance != null && HeroUIManager.Instance.active)
        {
            HeroUIManager.Instance.gameObject.SetActive(false);
            TopInfoUI.Instance.gameObject.SetActive(false);
        }
        this.gameObject.SetActive(true);
        for (int i = 1; i < Attributes.Length; ++i)
        {
            Attributes[i].gameObject.SetActive(false);
        }
        Attributes[0].gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores the hero UI and top bar only if the top bar is hidden, matching what Show turned
    /// off.
    /// </summary>
    public void OnCloseButtonClick()
    {
        this.gameObject.SetActive(false);
        if (TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf == false)
        {
            HeroUIManager.Instance.gameObject.SetActive(true);
            TopInfoUI.Instance.gameObject.SetActive(true);
        }
    }

    // 다음 버튼.
    public void OnNextButtonClick()
    {
        // Finds the shown page and moves to the next one, wrapping from 3 to 0. The loop index
        // jumps to the new page. With one page shown, as Show leaves it, the remaining iterations
        // find no other shown page, so one click moves exactly one page.
        for (int i = 0; i < 4; ++i)
        {
            if (Attributes[i].gameObject.activeSelf == true)
            {
                Attributes[i].gameObject.SetActive(false);
                if (i >= 3)
                {
                    i = 0;
                }
                else
                {
                    ++i;
                }
                Attributes[i].gameObject.SetActive(true);
            }
        }
    }

    // 이전 버튼.
    public void OnPrevButtonClick()
    {
        // Same as next in reverse, wrapping from 0 to 3; moving from page 0 sets the index to 3,
        // which ends the loop after the switch.
        for (int i = 0; i < 4; ++i)
        {
            if (Attributes[i].gameObject.activeSelf == true)
            {
                Attributes[i].gameObject.SetActive(false);
                if (i <= 0)
                {
                    i = 3;
                }
                else
                {
                    --i;
                }
                Attributes[i].gameObject.SetActive(true);
            }
        }

    }


    /// <summary>
    /// Stores the press position only once; further presses are ignored until OnBGMouseUp.
    /// </summary>
    private void OnBGMouseDown()
    {
        if (!this._isMouseDown)
        {
            _isMouseDown = true;
            _mouseDownStartPos = Input.mousePosition;
        }
    }

    private void OnBGMouseUp()
    {
        // Dragging more than 30 pixels right goes back a page and more than 30 left goes forward;
        // shorter drags change nothing.
        if (Input.mousePosition.x - _mouseDownStartPos.x > 30.0f)
        {
            this.OnPrevButtonClick();
        }
        else if (Input.mousePosition.x - this._mouseDownStartPos.x < -30.0f)
        {
            this.OnNextButtonClick();
        }

        _isMouseDown = false;
    }
}
