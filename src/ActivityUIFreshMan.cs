/*
 * Freshman activity panel: keeps the base setup and localization, and only sets its activity type
 * after base Start.
 */
using UnityEngine;

public class ActivityUIFreshMan : ActivityUIBase {

    public ActivityUIFreshMan()
    {
    }

    public override void Start () {
	    base.Start();
        CurActivityType = ActivityUIConst.ActivityType.FreshMan;
	}

    public override void Localization()
    {
        base.Localization();
    }
	
}
