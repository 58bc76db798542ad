/*
 * Holds callbacks to run when ExecuteCallBack is called: one-shot ones on a stack, run newest
 * first and dropped, and lasting ones in a list, run in the order added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseCallBack
{
    Stack<Action> RecvCallBackOnce; 
    List<Action> RecvCallBack;
    public BaseCallBack()
    {
        RecvCallBackOnce = new Stack<Action>();
        RecvCallBack = new List<Action>();
    }

    public void AddRecvCallBack(Action action,bool once = true)
    {
        if (action == null)
            return;
        if (once)
        {
            RecvCallBackOnce.Push(action);
        }
        else
        {
            // Only lasting callbacks are deduplicated; a one-shot action pushed twice runs twice.
            if (RecvCallBack.Contains(action))
                return;
            RecvCallBack.Add(action);
        }
    }

    public void RemoveRecvCallBack(Action action)
    {
        RecvCallBack.Remove(action);
    }

    public void ExecuteCallBack()    
    {
        while (RecvCallBackOnce.Count > 0)
        {
            Action fun = RecvCallBackOnce.Pop();
            fun();
        }
        // Iterates a copy, so a callback may remove itself or others while this loop runs.
        foreach (Action action in RecvCallBack.ToArray())
        {
            action();
        }
    }
}
