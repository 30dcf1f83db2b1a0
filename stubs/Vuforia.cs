// Stand-in for the Vuforia AR SDK: an image target and a virtual button that the host drives in
// place of the camera's tracking, calling the handlers that the scripts register.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { UNKNOWN, NOT_FOUND, NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        Status status = Status.UNKNOWN;

        public string TrackableName;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>The host's call: the camera tracks the target with a new status.</summary>
        public void SetStatus(Status newStatus)
        {
            var previous = status;
            status = newStatus;
            foreach (var handler in handlers) handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public interface IVirtualButtonEventHandler
    {
        void OnButtonPressed(VirtualButtonBehaviour vb);
        void OnButtonReleased(VirtualButtonBehaviour vb);
    }

    public class VirtualButtonBehaviour : MonoBehaviour
    {
        readonly List<IVirtualButtonEventHandler> handlers = new List<IVirtualButtonEventHandler>();

        public void RegisterEventHandler(IVirtualButtonEventHandler handler) => handlers.Add(handler);

        /// <summary>The host's calls: a hand covers the button, and leaves it.</summary>
        public void Press()
        {
            foreach (var handler in handlers) handler.OnButtonPressed(this);
        }

        public void Release()
        {
            foreach (var handler in handlers) handler.OnButtonReleased(this);
        }
    }
}
