/*
 * Holds a three-choice prompt whose buttons invoke delegates supplied by Show. Each close path
 * runs the cancel delegate first and deactivates the box only when that delegate is set. OK then
 * runs the occupy delegate, and Cancel runs the expel delegate.
 */
using System;
using UnityEngine;


public class GuildNewWarMessage : MonoBehaviour
{
    //ok按钮
    public Action OKHander;

    //取消按钮
    public Action CancelHander;

    public Action OnRevenge;

    public UILabel LblOccupy;

    public UILabel LblExpel;

    public UILabel LblMsg;   

    /// <summary>
    /// Activates the box, then stores the handlers and label texts. The occupy handler becomes OK
    /// and the expel handler becomes OnRevenge.
    /// </summary>
    public void Show(Action occupyHandler,Action expelHandler, Action cancelHandler,string strOccupy,string strExpel,string msg)
    {
        gameObject.SetActive(true);
        OKHander      = occupyHandler;
        CancelHander  = cancelHandler;
        OnRevenge     = expelHandler;
        LblExpel.text  = strExpel;
        LblOccupy.text = strOccupy;
        LblMsg.text    = msg;

    }

    /// <summary>
    /// Order is cancel, hide, then occupy; with no cancel handler the box stays open, but OKHander
    /// still runs.
    /// </summary>
    public void On_OK()
    {
        //关闭
        if (CancelHander != null)
        {
            CancelHander();
            gameObject.SetActive(false);
        }
        

        //OK
        if (OKHander != null)
        {
            OKHander();
        }      
    }

    public void On_Cancel()
    {
        //取消
        if (CancelHander != null)
        {
            CancelHander();
            // The expel handler runs only inside this branch, so it needs a cancel handler to be
            // set.
            if (OnRevenge != null)
            {
                OnRevenge();
            }
            gameObject.SetActive(false);
        }
    }

    public void On_Close()
    {
        if (CancelHander != null)
        {
            CancelHander();
            gameObject.SetActive(false);
        }
    }
}
