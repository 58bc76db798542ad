/*
 * Click, loading, blend, audio and raycast constants; as const, their values are compiled into the
 * code that uses them.
 */
using UnityEngine;

public static class SystemConst
{
    public const float ClickInterval = 0.3f;

    public const int ClickArea = 30;

    public const float LoadingScreenDestroyDelay = 0.5f;

    public const float BlendTime = 0.2f;

    public const float AudioDistLimit = 3f;

    public const float PointingRayCastDist = 200f;
}
