/*
 * Screens refill their content through the PrefillView hook when enabled and on every
 * "OnDataChanged" message received while enabled.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{
    public void OnEnable()
    {
        PrefillView();
        Messenger.AddListener("OnDataChanged", OnDataChanged);
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("OnDataChanged", OnDataChanged);
    }

    private void OnDataChanged()
    {
        PrefillView();
    }

    protected virtual void PrefillView()
    {

    }
}
