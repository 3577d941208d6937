/*
 * Moves focus through a chain of UI panels, with one focused panel shared by every instance in a
 * static field. Showing a panel activates it and makes the focused panel play its lost-focus
 * tweens. After the longest of those tweens, it plays its own get-focus tweens, and the old panel
 * becomes its parent. Closing plays lost-focus tweens, hands focus straight back to the parent,
 * then deactivates or destroys the object once the tweens end. A new transition first stops
 * pending ones, and subclasses react through the virtual animation-end hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuControlBase : MonoBehaviour
{

    /// <summary>
    /// Played forward on losing focus; their duration plus delay also sets how long closing, and
    /// the next panel's opening, wait.
    /// </summary>
    public UITweener[] LostFoucusForward;
    public UITweener[] LostFoucusRevers;

    public UITweener[] GetFoucusForward;
    public UITweener[] GetFoucusRevers;
    public bool startOverAnimations;

    /// <summary>
    /// Set true as soon as Show starts, so a second Show during the opening delay returns early.
    /// </summary>
    protected bool isOpened = false;
    /// <summary>
    /// The single focused panel across all subclasses; only OpenWithDilay and CloseThisPanel
    /// reassign it.
    /// </summary>
    protected static MenuControlBase CurrentFocusedMenu;


    //when a message send to a menu, we keep info in this bag
    protected Dictionary<string, object> bag = null;


    /// <summary>
    /// Coroutines of the latest open or close, kept so a later transition can stop a pending one
    /// before it acts.
    /// </summary>
    private List<Coroutine> _currentCoroutines = new List<Coroutine>();

    public bool IsFoucused
    {
        get { return CurrentFocusedMenu == this; }
    }


    /// <summary>
    /// The panel that was focused when this one opened; it regains focus when this one closes.
    /// </summary>
    protected MenuControlBase parentPanel { get; private set; }

    protected MenuControlBase childPanel { get; private set; }
    /// <summary>
    /// Does nothing while an opened child exists, or when already closed or inactive; the wait is
    /// the longest lost-focus tween, e.g. 0.3 duration plus 0.1 delay beside 0.2 plus 0 gives 0.4
    /// seconds.
    /// </summary>
    public void Close(bool destroy = false)
    {
        //Dont close parent panel when child panels are opened
        if (childPanel != null && childPanel.isOpened)
            return;

        if (!isOpened || !gameObject.activeInHierarchy)
            return;

        isOpened = false;

        LostFoucus(false);
        StopCurrentCoroutines();
        _currentCoroutines.Add(StartCoroutine(CloseThisPanel(MaxLostFoucusTweenerTime(), destroy)));

    }

    private void StopCurrentCoroutines()
    {
        foreach (var coroutine in _currentCoroutines)
        {
            StopCoroutine(coroutine);
        }
        _currentCoroutines.Clear();
    }

    public void Show(bool ignoreAnimation = false)
    {
        // Cleared so data passed to an earlier Show does not linger.
        bag = null;
        ShowInternal(ignoreAnimation);
    }

    public void Show(Dictionary<string, object> bag, bool ignoreAnimation = false)
    {
        this.bag = bag;
        ShowInternal(ignoreAnimation);
    }



    /// <summary>
    /// The object is activated before any coroutine starts, since Unity cannot run coroutines on an
    /// inactive GameObject. Opening waits for the previously focused panel's longest lost-focus
    /// tween; with ignoreAnimation both panels snap at once and the wait is zero.
    /// </summary>
    private void ShowInternal(bool ignoreAnimation)
    {
        if (isOpened)
            return;

        isOpened = true;
        gameObject.SetActive(true);

        if (CurrentFocusedMenu != null)
            CurrentFocusedMenu.LostFoucus(ignoreAnimation);

        StopCurrentCoroutines();


        if (!ignoreAnimation)
            _currentCoroutines.Add(
                StartCoroutine(OpenWithDilay(CurrentFocusedMenu != null ? CurrentFocusedMenu.MaxLostFoucusTweenerTime() : 0,
                    false)));
        else
            _currentCoroutines.Add(StartCoroutine(OpenWithDilay(0, true)));
    }

    /// <summary>
    /// With startOverAnimations, forward tweens restart from factor 0 and reverse ones from 1, so
    /// each plays its full length. The animated path schedules OnLostFoucusAnimationEnd after the
    /// longest tween; the instant path samples the end states and calls it at once.
    /// </summary>
    private void LostFoucus(bool ignoreAnimation)
    {
        StopCurrentCoroutines();


        if (!ignoreAnimation)
        {
            foreach (var x in LostFoucusForward)
            {
                if (x != null)
                {
                    if (startOverAnimations)
                        x.tweenFactor = 0;
                    x.PlayForwardGroup();
                }
            }

            foreach (var x in LostFoucusRevers)
            {
                if (x != null)
                {
                    if (startOverAnimations)
                        x.tweenFactor = 1;
                    x.PlayReverseGroup();
                }

            }
            // Invoke takes a method name, and GetFoucus cancels by the same expression, so
            // regaining focus early stops this hook from firing.
            this.Invoke(ReflectionHelper.GetFunctionName((Action) OnLostFoucusAnimationEnd),
                MaxLostFoucusTweenerTime());
        }
        else
        {
            foreach (var x in LostFoucusForward)
            {
                if (x != null)
                    x.SampleGroup(1, true);
            }

            foreach (var x in LostFoucusRevers)
            {
                if (x != null)
                    x.SampleGroup(0, true);
            }
            OnLostFoucusAnimationEnd();

        }

        // Reaches every component on this GameObject; DontRequireReceiver avoids an error when
        // none handles it.
        gameObject.SendMessage("OnPanelLostFocus", SendMessageOptions.DontRequireReceiver);
    }

    private void GetFoucus(bool ignoreAnimation)
    {
        StopCurrentCoroutines();
        CancelInvoke(ReflectionHelper.GetFunctionName((Action) OnLostFoucusAnimationEnd));

        if (!ignoreAnimation)
        {
            foreach (var x in GetFoucusForward)
            {
                if (x != null)
                {
                    if (startOverAnimations)
                        x.tweenFactor = 0;
                    x.PlayForwardGroup();
                }

            }

            foreach (var x in GetFoucusRevers)
            {
                if (x != null)
                {
                    if (startOverAnimations)
                        x.tweenFactor = 1;
                    x.PlayReverseGroup();
                }

            }
            this.Invoke(ReflectionHelper.GetFunctionName((Action) OnGetFoucusAnimationEnd), MaxGetFoucusTweenerTime());
        }
        else
        {
            foreach (var x in GetFoucusForward)
            {
                if (x != null)
                    x.SampleGroup(1, true);
            }

            foreach (var x in GetFoucusRevers)
            {
                if (x != null)
                    x.SampleGroup(0, true);
            }
            OnGetFoucusAnimationEnd();

        }

        gameObject.SendMessage("OnPanelGetFocus", SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void OnGetFoucusAnimationEnd()
    {

    }

    protected virtual void OnLostFoucusAnimationEnd()
    {
    }

    /// <summary>
    /// Largest duration plus delay over both lost-focus arrays, skipping nulls; 0 when both are
    /// empty.
    /// </summary>
    public float MaxLostFoucusTweenerTime()
    {
        var time = 0f;
        foreach (var x in LostFoucusForward)
        {
            if (x != null)
                time = Mathf.Max(time, x.duration + x.delay);
        }

        foreach (var x in LostFoucusRevers)
        {
            if (x != null)
                time = Mathf.Max(time, x.duration + x.delay);
        }

        return time;
    }

    public float MaxGetFoucusTweenerTime()
    {
        var time = 0f;
        foreach (var x in GetFoucusForward)
        {
            if (x != null)
                time = Mathf.Max(time, x.duration + x.delay);
        }

        foreach (var x in GetFoucusRevers)
        {
            if (x != null)
                time = Mathf.Max(time, x.duration + x.delay);
        }

        return time;
    }



    /// <summary>
    /// The code before the yield runs as soon as the coroutine starts, so focus and parent links
    /// are set before the wait. Any Show or Close during the delay already sees this panel as
    /// focused.
    /// </summary>
    protected IEnumerator OpenWithDilay(float delay, bool ignoreAnimation)
    {
        parentPanel = CurrentFocusedMenu;
        if (CurrentFocusedMenu != null)
            CurrentFocusedMenu.childPanel = this;
        CurrentFocusedMenu = this;
        yield return new WaitForSeconds(delay);
        isOpened = true;

        GetFoucus(ignoreAnimation);
    }

    /// <summary>
    /// The parent regains focus with animation while this panel's tweens still run; with no parent,
    /// the focused panel becomes null.
    /// </summary>
    protected IEnumerator CloseThisPanel(float delay, bool destroy)
    {
        if (parentPanel != null)
            parentPanel.GetFoucus(false);
        CurrentFocusedMenu = parentPanel;

        yield return new WaitForSeconds(delay);
        isOpened = false;

        if (destroy)
            Destroy(gameObject);
        else
            gameObject.SetActive(false);
    }
}
