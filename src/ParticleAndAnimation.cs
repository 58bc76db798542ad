/*
 * Restarts every particle system and legacy Animation under this object, inactive children
 * included, set either to loop or to play once. Start plays once, and both modes can also be
 * triggered from the component's context menu.
 */
using UnityEngine;

public class ParticleAndAnimation : MonoBehaviour {
	// Use this for initialization
	void Start () {
        PlayOnce();
	}

    [ContextMenu("Play Loop")]
    public void PlayLoop()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem p in particles)
        {
            // The loop flag is set before Play so that this playback already uses the new mode.
            p.loop = true;
            p.Play();
        }
        Animation[] anims = GetComponentsInChildren<Animation>(true);
        foreach (Animation animation in anims)
        {
            animation.wrapMode = WrapMode.Loop;
            animation.Play();
        }
    }

    [ContextMenu("Play Once")]
    public void PlayOnce()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem p in particles)
        {
            p.loop = false;
            p.Play();
        }
        Animation[] anims = GetComponentsInChildren<Animation>(true);
        foreach (Animation animation in anims)
        {
            animation.wrapMode = WrapMode.Once;
            animation.Play();
        }
    }
}
