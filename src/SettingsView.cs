/*
 * Settings screen; its refresh adds nothing to the base view.
 */
using UnityEngine;

public class SettingsView : BaseView
{
    protected override void PrefillView()
    {
        base.PrefillView();
    }
}
