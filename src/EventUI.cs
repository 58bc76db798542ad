/*
 * Shows the running events as a table of EventSlotUI rows built from UserInfo's cached event list.
 * Show requests a fresh list from the server. UpdateUI throws away every old row and rebuilds the
 * rows from the cache. Escape or Hide closes the panel and shows the top bar again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EventUI : MonoBehaviour
{
    public static EventUI Instance;

    public UILabel _staticLabel_Title;
    public UILabel _staticLabel_Close;
    public GameObject _eventSlotRes;
    public UITable _listTable;
    Transform _viewPort;

    List<EventSlotUI> _list = new List<EventSlotUI>();

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);

        _staticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage("EventTitle");
        _staticLabel_Close.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgBtnClose");

        // Cached here because UpdateUI moves this child to the first row after each rebuild.
        _viewPort = transform.FindChild("Viewport").GetComponent<Transform>();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        TopInfoUI.Instance.Hide();

        UserInfo.Instance.Send_C2S_Event_List();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        TopInfoUI.Instance.Show();
    }
	
	void Update () 
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Hide();
            return;
        }
	}

    public void UpdateUI()
    {
        // Old rows are destroyed before new ones are made, so repeated calls do not stack
        // duplicate rows.
        for(int i = 0; i < _list.Count; ++i)
        {
            Destroy(_list[i].gameObject);
        }
        _list.Clear();

        if (UserInfo.Instance._eventList.event_list != null)
        {
            // The event with id 777 is always placed first. The loop below skips it and adds every
            // other event whose id is 700 or more, in list order, so events with ids under 700 get
            // no row.
            ActiveEventInfo calendarEvent = Array.Find(UserInfo.Instance._eventList.event_list, rsh => rsh.id == 777);
            if (calendarEvent != null)
            {
                GameObject insertObject = NGUITools.AddChild(_listTable.gameObject, _eventSlotRes);
                if (insertObject)
                {
                    EventSlotUI insertSlotUI = insertObject.GetComponent<EventSlotUI>();
                    if (insertSlotUI)
                    {
                        insertSlotUI.SetInfo(calendarEvent);
                        _list.Add(insertSlotUI);
                    }
                }
            }

            for (int i = 0; i < UserInfo.Instance._eventList.event_list.Length; ++i)
            {
                if (UserInfo.Instance._eventList.event_list[i].id >= 700 && UserInfo.Instance._eventList.event_list[i].id != 777)
                {
                    GameObject insertObject = NGUITools.AddChild(_listTable.gameObject, _eventSlotRes);
                    if (insertObject)
                    {
                        EventSlotUI insertSlotUI = insertObject.GetComponent<EventSlotUI>();
                        if (insertSlotUI)
                        {
                            insertSlotUI.SetInfo(UserInfo.Instance._eventList.event_list[i]);
                            _list.Add(insertSlotUI);
                        }
                    }
                }
            }
        }

        _listTable.Reposition();

        if(_list.Count != 0)
        {
            // Runs only after Reposition has laid out the rows; the viewport is aligned to the
            // first row's height plus a fixed offset.
            _viewPort.localPosition = new Vector3(20000f, _list[0].transform.localPosition.y + 18);    
        }
    }
}
