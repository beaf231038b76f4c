/*
 * Switches which one of several child view objects is visible, either fading their NGUI panels or
 * toggling them at once. ShowView records the new view as current and the old one as previous.
 * While a fade runs, IsViewChanging blocks further switches until the incoming view finishes
 * showing. The params Enum overload first walks nested managers through GetSubView and stores a
 * one-shot default on each, which that manager's next OnEnable shows without a fade. Subclasses
 * supply the subview lookup, extra teardown in DisableViews and a hook after each switch.
 */
using System;
using UnityEngine;

public class BaseViewManager : MonoBehaviour
{
    public GameObject defaultView;
    public GameObject currentView { get; private set; }
    public GameObject previousView { get; private set; }
    /// <summary>
    /// Set when a fade starts and cleared when the incoming view finishes showing; while it is set,
    /// ShowView ignores calls.
    /// </summary>
    public bool IsViewChanging { get; private set; }

    GameObject _tmpDefaultView;
    /// <summary>
    /// Seconds for every fade; it is static, so all managers share it.
    /// </summary>
    static float viewFadeDuration = 0.2f;

    protected void OnEnable()
    {      
        previousView = null;
        currentView = null;
        DisableViews();
        // Shows the start view without a fade so it is visible at once; a default stored by
        // SetSubviews takes priority over the inspector one.
        ShowView(_tmpDefaultView == null ? defaultView: _tmpDefaultView, false);
        // Cleared after use so the stored default applies only once.
        _tmpDefaultView = null;
    }

    protected void OnDisable()
    {
        DisableViews();
        previousView = null;
        currentView = null;
        // A fade cut short by the disable never finishes; the next enable must still show a view.
        IsViewChanging = false;
    }

    protected virtual GameObject GetSubView(Enum subView)
    {
        return null;
    }

    /// <summary>
    /// With subviews {A, B}, the manager on the shown view stores GetSubView(A) as its next
    /// default, then the manager on that subview stores GetSubView(B). This continues until the
    /// array ends, a lookup returns null or a level has no manager.
    /// </summary>
    private void SetSubviews(BaseViewManager view, Enum[] subviews, int index)
    {
        if (view == null || subviews == null || subviews.Length <= index)
        {
            return;
        }

        GameObject subview = view.GetSubView(subviews[index]);
        if (subview == null)
        {
            return;
        }

        view._tmpDefaultView = subview;
        BaseViewManager m = subview.GetComponent<BaseViewManager>();
        if (m != null)
        {
            m.SetSubviews(m, subviews, index +1);
        }
    }

    protected virtual void DisableViews()
    {           
        HideView(currentView);    
    }

    public void ShowView(GameObject viewObject)
    {
        ShowView(viewObject, true);
    }

    // ShowView for Menu Screen support Sub-views.
    // This method is easier to read and to call on scene methods than direct call to ShowView
    // with three parameters. In OnClick event you can turn to following method:
    //                   ShowView(view, view.StartView);
    public void ShowView(GameObject viewObject, params Enum[] subviews)
    {       
        SetSubviews(viewObject.GetComponent<BaseViewManager>(), subviews, 0);
        ShowView(viewObject, true);
    }

    public void ShowView(GameObject viewObject, bool fadeView)
    {       
        ShowView(viewObject, fadeView, true);
    }

    public void ShowView(GameObject viewObject, bool fadeView, bool hidePrevious)
    {
        // Calls made during a fade are dropped, not queued.
        if (IsViewChanging)
        {
            return;
        }

        if (viewObject == null || viewObject == currentView)
        {
            return;
        }
        
        if (fadeView)
        {
            IsViewChanging = true;
            _ShowGameObjectTween(viewObject);
            if (currentView != null && hidePrevious)
            {
                _HideGameObjectTween(currentView);
            }
        }
        else
        {
            IsViewChanging = false;
            _OnShowViewFinished(viewObject);
            if (currentView != null && hidePrevious)
            {
                _OnHideViewFinished(currentView);
            }
        }
        // The previous view must be recorded before current is overwritten; MenuViewManager's back
        // handling reads it.
        previousView = currentView;
        currentView = viewObject;
        OnViewChanged();
    }

    // Callback for tween finished for Hide action
    void _OnHideViewFinished(UITweener tween)
    {
        _OnHideViewFinished(tween.gameObject);
    }

    // Callback for tween finished for Hide action (Not UITween)
    void _OnHideViewFinished(GameObject viewObject)
    {        
        // Inactive children are included, so every panel ends invisible and its alpha tween cannot
        // resume when the view is shown again.
        UIPanel[] panels = viewObject.GetComponentsInChildren<UIPanel>(true);
        foreach(var panel in panels)
        {
            panel.alpha = 0;
            TweenAlpha tw = panel.GetComponent<TweenAlpha>();
            if (tw != null)
            {
                tw.enabled = false;
            }
        }

        viewObject.SetActive(false);
    }

    void _HideGameObjectTween(GameObject obj)
    {
        if (!obj.activeInHierarchy)
        {
            return;
        }
        UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);

        foreach (var panel in panels)
        {         
            TweenAlpha.Begin(panel.gameObject, viewFadeDuration, 0);      
            TweenAlpha tw = panel.GetComponent<TweenAlpha>();
            if (tw != null)
            {
                tw.method = UITweener.Method.EaseOut;
            }
        }

        // The root's tween decides completion: if it is still running, a one-shot onFinished
        // handler deactivates the view; otherwise that happens at once. The view root is expected
        // to carry a TweenAlpha.
        TweenAlpha tween = obj.GetComponent<TweenAlpha>();

        if (tween.enabled)
        {
            EventDelegate.Add(tween.onFinished, () =>
            _OnHideViewFinished(tween), true);
        }
        else
        {
            _OnHideViewFinished(tween);
        }
    }

    public void HideObject(GameObject obj)
    {
        _HideGameObjectTween(obj);
    }

    // show the new view
    // Callback for tween Finished for Show action
    void _OnShowViewFinished(UITweener tween)
    {
        _OnShowViewFinished(tween.gameObject);   
    }

    // Callback for tween Finished for Show action (not UITween)
    void _OnShowViewFinished(GameObject viewObject)
    {
        // Sets the root to full alpha, which matters when no fade raised it.
        TweenAlpha tween = viewObject.GetComponent<TweenAlpha>();
        if (tween != null)
        {
            tween.value = 1;
        }

        viewObject.SetActive(true);
        // A UIPanel is expected on the view root. Clearing IsViewChanging here ends the fade lock.
        UIPanel panel = viewObject.GetComponent<UIPanel>();
        panel.Refresh();
        IsViewChanging = false;
    }

    void _ShowGameObjectTween(GameObject obj)
    {
        UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>(true);

        obj.SetActive(true);

        foreach (var panel in panels)            
        {
            // Each panel starts from near-transparent and rises to full over viewFadeDuration with
            // EaseIn.
            panel.alpha = 0.01f;
            TweenAlpha.Begin(panel.gameObject, viewFadeDuration, 1);
            TweenAlpha tw = panel.GetComponent<TweenAlpha>();
            if (tw != null)
            {
                tw.method = UITweener.Method.EaseIn;
            }            
        }

        TweenAlpha tween = obj.GetComponent<TweenAlpha>(); 

        // Same completion rule as hiding: the root tween's onFinished finishes the show, or it
        // finishes now if that tween is idle.
        if (tween.enabled)
        {
            EventDelegate.Add(tween.onFinished, () =>
            _OnShowViewFinished(tween), true);
        }
        else
        {
            _OnShowViewFinished(tween);
        }
    }

    /// <summary>
    /// Instant hide with no fade and no alpha reset; DisableViews uses it.
    /// </summary>
    protected void HideView(GameObject viewObject)
    {
        if (viewObject != null)
        {
            viewObject.SetActive(false);
        }
    }

   /// <summary>
   /// Hook run after every accepted switch, with or without a fade.
   /// </summary>
   protected virtual void OnViewChanged()
   {
       
   }
}
