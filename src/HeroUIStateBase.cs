/*
 * Base for hero UI states: Show and Hide only set a private active flag, which subclasses read
 * through IsActive and extend by overriding.
 */
using UnityEngine;

public abstract class HeroUIStateBase : MonoBehaviour
{
    private bool _active;



    private void SetActive(bool val)
    {
        _active = val;
    }



    protected bool IsActive()
    {
        return _active;
    }



    // Use this for initialization
    protected virtual void Start()
    {
    }


    public virtual void Show()
    {
        SetActive(true);
    }



    public virtual void Hide()
    {
        SetActive(false);
    }
}
