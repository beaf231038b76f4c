/*
 * Broadcasts itself as "ShowTittle" whenever enabled or relocalized, passing its title and display
 * flags to listeners.
 */
using UnityEngine;

public class ViewStuff : MonoBehaviour
{
    public bool isTitle;
    public bool isCoins;
    public bool trasherOn;
    public string title = string.Empty;

    void OnEnable()
    {
        Messenger.Broadcast<ViewStuff>("ShowTittle", this);
    }
    void OnLocalize()
    {
          Messenger.Broadcast<ViewStuff>("ShowTittle", this);
    }


}
