/*
 * Shows a Vuforia target's child renderers and colliders while the target is detected or tracked,
 * and hides them otherwise. The scene-wide "OverlayCanvas" group is faded in and out with them,
 * while canvases under the target are switched the opposite way. Start must register the component
 * with the TrackableBehaviour on the same object; only then does Vuforia call
 * OnTrackableStateChanged, which picks one of the two protected handlers.
 */
using UnityEngine;
using Vuforia;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{

    public CanvasGroup OverlayCanvas;

    #region PROTECTED_MEMBER_VARIABLES

    protected TrackableBehaviour mTrackableBehaviour;

    #endregion // PROTECTED_MEMBER_VARIABLES

    #region UNITY_MONOBEHAVIOUR_METHODS

    protected virtual void Start () {

        // If no active object is named "OverlayCanvas", Find yields null and this line throws, so
        // Start ends before the registration below.
        OverlayCanvas = GameObject.Find("OverlayCanvas").GetComponent<CanvasGroup>();
        
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        // Without a TrackableBehaviour on this object nothing registers, so no state change ever
        // reaches this handler.
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    #endregion // UNITY_MONOBEHAVIOUR_METHODS

    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
        TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        // Any of these three statuses counts as found, so DETECTED to TRACKED calls
        // OnTrackingFound again and re-enables everything.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            OnTrackingFound();
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            // Only TRACKED to NO_POSE logs "lost"; every other non-found status reaches the else
            // branch and hides the content the same way.
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            OnTrackingLost();
        }
        else
        {
            // For combo of previousStatus=UNKNOWN + newStatus=UNKNOWN|NOT_FOUND
            // Vuforia is starting, but tracking has not been lost or found yet
            // Call OnTrackingLost() to hide the augmentations
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS

    #region PROTECTED_METHODS

    protected virtual void OnTrackingFound()
    {
        // Passing true includes components on inactive children, so they are toggled too and are
        // ready if their object is activated later.
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Enable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Enable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = true;
        }

        // Disable canvas':
        foreach (Canvas component in canvasComponents)
        {
            // Child canvases are the inverse of the 3D content: hidden while the target is seen,
            // shown while it is not.
            component.enabled = false;
        }

        // Only alpha changes; the group's interactable and raycast settings stay as they are.
        OverlayCanvas.alpha = 1;

    }


    protected virtual void OnTrackingLost()
    {
        Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
        Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);
        Canvas[] canvasComponents = GetComponentsInChildren<Canvas>(true);

        // Disable rendering:
        foreach (Renderer component in rendererComponents)
        {
            component.enabled = false;
        }

        // Disable colliders:
        foreach (Collider component in colliderComponents)
        {
            component.enabled = false;
        }

        // Enable canvas':
        foreach (Canvas component in canvasComponents)
        {
            component.enabled = true;
        }

        OverlayCanvas.alpha = 0;

    }

    #endregion // PROTECTED_METHODS
}
