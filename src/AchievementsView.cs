/*
 * A BaseView whose prefill step only runs the base class's prefill.
 */
using UnityEngine;

public class AchievementsView : BaseView 
{
	protected override void  PrefillView ()
	{
		base.PrefillView ();
	}
}
