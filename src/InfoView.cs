/*
 * Entries are created once in Start, and the table's reposition callback sets the scroll limit.
 * Enabling starts the scroll after startWait seconds through Invoke. Each drag pauses it, and the
 * end of a drag starts a startWait countdown that clears the pause.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Credits screen: builds the developer list, then scrolls it upward on its own (from startWait after
/// it is shown) until the end, pausing while the user drags.
/// </summary>
public class InfoView : BaseView
{
    public GameObject prefabDeveloper;
    public GameObject listDevelopers;

    private float animationSpeed = 1000f;
    private float speed = 110f;
    private float startWait = 2f;

    private UIScrollView scrollView;
    private UICenterOnChild centerOnChild;
    private float lastElement;
    private bool isDrag = false;

    void Awake()
    {
        scrollView = gameObject.GetComponent<UIScrollView>();
        centerOnChild = transform.GetComponent<UICenterOnChild>();
    }

    void Start()
    {
        // Entries are added from the last index down to 0, and each is passed its index.
        for (int i = InfoSettings.Instance.developerInfo.Count - 1; i >= 0; --i)
        {
            NGUITools.AddChild(listDevelopers, prefabDeveloper).GetComponent<Credits>().UpdateLabel(i);
        }

        listDevelopers.GetComponent<UITable>().enabled = true;
        listDevelopers.GetComponent<UITable>().onReposition += new UITable.OnReposition(EndPointList);
    }

    private void EndPointList()
    {
        // The local y limit of the scroll view, taken from the lowest content bound and the clip
        // region's height and center; StartMove scrolls only while y is at or below it.
        lastElement = -NGUIMath.CalculateRelativeWidgetBounds(transform, transform).min.y - scrollView.panel.baseClipRegion.w / 2f + scrollView.panel.baseClipRegion.y;
        scrollView.ResetPosition();
    }


    /// <summary>
    /// Centers on child index 1 with a spring strength of animationSpeed, then turns centering off
    /// once it settles.
    /// </summary>
    private void ContentOnCenter()
    {
        centerOnChild.enabled = true;

        centerOnChild.springStrength = animationSpeed;
        centerOnChild.CenterOn(transform.GetChild(1));
        centerOnChild.onFinished += ContentOnCenterFinish;
    }

    private void ContentOnCenterFinish()
    {
        centerOnChild.enabled = false;
    }

    void OnEnable()
    {
        base.OnEnable();

        scrollView.movement = UIScrollView.Movement.Vertical;

        scrollView.onDragStarted += onDragStarted;
        scrollView.onDragFinished += onDragFinished;
        Invoke("IM_startMove", startWait);
    }

    void OnDisable()
    {
        base.OnDisable();

        scrollView.onDragStarted -= onDragStarted;
        scrollView.onDragFinished -= onDragFinished;
        // Drops a pending drag reset or scroll start so a reopened screen does not get a stale one.
        CancelInvoke();

        StopCoroutine(StartMove());
        isDrag = false;
    }

    void onDragStarted()
    {
        CancelInvoke("IM_DragFalse");
        // Cancelling the pending reset keeps an earlier drag's countdown from ending this drag
        // early.
        isDrag = true;
    }

    void onDragFinished()
    {
        // Scrolling resumes startWait (2) seconds after the drag ends, unless a new drag starts
        // first.
        Invoke("IM_DragFalse", startWait);
    }

    void IM_DragFalse()
    {
        isDrag = false;
    }

    void IM_startMove()
    {
        StartCoroutine(StartMove());
    }

    IEnumerator StartMove()
    {
        while (true)
        {
            // Waits one frame, then moves up by speed * deltaTime: at 110 units/s and 60 fps, that
            // is about 1.8 units a frame.
            yield return null;
            if (!isDrag && scrollView.transform.localPosition.y <= lastElement)
            {
                scrollView.MoveRelative(new Vector3(0, speed * Time.deltaTime, 0));
            }
        }
    }
}
