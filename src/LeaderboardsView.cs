/*
 * Leaderboard screen; its refresh adds nothing to the base view.
 */
using UnityEngine;

public class LeaderboardsView : BaseView
{
    protected override void PrefillView ()
    {
        base.PrefillView();
	}
}
