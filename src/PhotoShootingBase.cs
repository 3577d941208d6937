/*
 * Shares one static zoom flag across all subclasses. Zoom and UnZoom set the flag and raise a
 * static event that calls every live instance's OnZoomChangedCallback. Instances join in Start and
 * leave in OnDestroy, which also resets the flag.
 */
using UnityEngine;

public abstract class PhotoShootingBase : MonoBehaviour
{
    protected static bool zoomed = false;

    public void Zoom()
    {
        zoomed = true;
        OnZoomChange();
    }

    public void UnZoom()
    {
        zoomed = false;
        OnZoomChange();
    }

    static System.Action OnZoomChange = () => { };

    protected virtual void Start()
    {
        OnZoomChange += OnZoomChangedCallback;
    }

    protected virtual void OnDestroy()
    {
        zoomed = false;
        OnZoomChange -= OnZoomChangedCallback;
    }


    protected virtual void OnZoomChangedCallback()
    {
    }


}
