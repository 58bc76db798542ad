/*
 * Recycles dropped objects through a static dictionary of stacks keyed by object name. Get pops a
 * pooled object for one fixed key and resets its position, rotation and "drop" animation, or loads
 * and instantiates the named prefab. Either way it starts that object's DelayDestroy timer. When
 * the timer ends, ReturnPool pushes the object under its current name and deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour {

    private static ObjectPool intance = null;
    public ObjectPool() {}
    
    public static ObjectPool Intance
    {
        get
        {
            if (intance == null)
                intance = new ObjectPool(); 
            return intance;
        }
    }

    /// <summary>
    /// The dictionary is static, so every ObjectPool shares one set of stacks.
    /// </summary>
    public static Dictionary<string, Stack> pool = new Dictionary<string, Stack>();

    // Use this for initialization
    void Start() {

    }

    public Object Get(string prefabName, Vector3 position, Quaternion rotation)
    {
        // The lookup key is fixed, and prefabName is used only when nothing is pooled. Unity
        // appends "(Clone)" to instantiated copies, and ReturnPool keys by name, so only objects
        // with exactly this name are reused.
        string poolKey = "Instant_Coin(Clone)";
        Object obj;
        if (pool.ContainsKey(poolKey) && pool[poolKey].Count > 0)
        {
            Stack stack = pool[poolKey];
            obj = stack.Pop() as Object;
            // A reused object is reactivated, moved, and has "drop" replayed on the first child
            // Animation found.
            ResetStartState(obj, position, rotation);
        }
        else
        {
            //Load to need Prefab
            obj = GameObject.Instantiate(ResourceManager.Instance.RetrieveObject<Object>(prefabName), position, rotation);
        }
        // Every pooled object must carry a DelayDestroy component. Otherwise delayDestroy is null and Init
        // throws.
        DelayDestroy delayDestroy = ((GameObject)obj).GetComponent<DelayDestroy>();
        delayDestroy.Init();

        return obj;
    }
    
    public void ResetStartState(Object tempObj, Vector3 pos, Quaternion rot)
    {
        ((GameObject)tempObj).SetActive(true);
        ((GameObject)tempObj).transform.position = pos;
        ((GameObject)tempObj).transform.rotation = rot;

        Animation ani = ((GameObject)tempObj).GetComponentInChildren<Animation>();
        if (ani != null)
        {
            ani.Play("drop");
        }
        return;
    }
    
    public void ResetStartState(Object tempObj)
    {
        return;
    }

    public void ResetEndState(Object tempObj)
    {
        ((GameObject)tempObj).SetActive(false);
    }

    /// <summary>
    /// The stack for a name is created on first return. The object is deactivated after it is
    /// pushed.
    /// </summary>
    public Object ReturnPool(GameObject o)
    {
        string poolKey = o.name;
        if (pool.ContainsKey(poolKey))
        {
            Stack stack = pool[poolKey];
            stack.Push(o);
        }
        else
        {
            Stack stack = new Stack();
            stack.Push(o);
            pool[poolKey] = stack;
        }
        ResetEndState(o);
        return o;
    }
}
