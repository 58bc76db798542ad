/*
 * Lets Lua code wait on Unity coroutines: each public method starts a coroutine on this component
 * that waits for a delay, another coroutine or a WWW request and then, if func is not null, calls
 * func with luaObject, plus the request in the WWW case.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;


public class LuaAsync : MonoBehaviour
{

    public void WaitForSeconds(float sec, LuaTable luaObject, LuaFunction func)
    {
        Debug.Log("luaObject1 = " + luaObject + "," + func);
        StartCoroutine(_WaitForSeconds(sec, luaObject, func));
    }

    protected IEnumerator _WaitForSeconds(float sec, LuaTable luaObject, LuaFunction func)
    {
        Debug.Log("luaObject2 = " + luaObject + "," + func);
        yield return new WaitForSeconds(sec);
        if (func != null)
        {
            func.Call(luaObject);
        }
    }

    public void WaitForCoroutine(IEnumerator it, LuaTable luaObject, LuaFunction func)
    {
        StartCoroutine(_WaitForCoroutine(it, luaObject, func));
    }

    protected IEnumerator _WaitForCoroutine(IEnumerator it, LuaTable luaObject, LuaFunction func)
    {
        // Runs it as a nested coroutine on this component and resumes only once it has finished.
        yield return StartCoroutine(it);
        if (func != null)
        {
            func.Call(luaObject);
        }
    }

    public void WaitForWWW(WWW res, LuaTable luaObject, LuaFunction func)
    {
        StartCoroutine(_WaitForWWW(res, luaObject, func));
    }

    protected IEnumerator _WaitForWWW(WWW res, LuaTable luaObject, LuaFunction func)
    {
        // This check runs before the yield, so it logs only an error already set when the
        // coroutine starts.
        if (res.error != null)
        {
            Debug.LogError("Wait for " + res.url + " error:" + res.error);
        }
        yield return res;
        if (func != null)
        {
            func.Call(luaObject, res);
        }
    }
}
