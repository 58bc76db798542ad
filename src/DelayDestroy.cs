/*
 * Sends its object back to ObjectPool three seconds after Init is called.
 */
using UnityEngine;
using System.Collections;


public class DelayDestroy : MonoBehaviour
{
    private float DelayTime;
    
    public void Init()
    {
        DelayTime = 3f;
        StartCoroutine(ReturnToPool());
    }

    IEnumerator ReturnToPool()
    {
        yield return new WaitForSeconds(DelayTime);
        // Each Init starts a separate timer, so calling it twice returns the object twice.
        ObjectPool.Intance.ReturnPool(gameObject);
    }
}
