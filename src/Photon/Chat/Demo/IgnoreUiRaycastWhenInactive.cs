using System;
using UnityEngine;

namespace Photon.Chat.Demo
{
    /// <summary>
    /// This handy component let's you disable the ability to raycast when the gameobject is disabled.
    /// This is important as Unity's uGUI will otherwise still try to raycast when some object don't find a camera to raycast on,
    /// resulting in lots of silently supressed errors, every single Update() call.
    /// Place it on the object taken into account in the canvas raycasting, e.g. some panel or image.    ///
    /// To worsen that problem, Unity will continue produce raycast exceptions for quite some frames after some canvas have been disabled.    ///
    /// Keywords: Unity Editor Exceptions NullReferenceException GraphicsRaycaster.Raycast RaycasterManager.Raycast
    /// </summary>
    public class IgnoreUiRaycastWhenInactive : MonoBehaviour, ICanvasRaycastFilter
    {
        /// <returns><c>true</c>, if raycast location valid was ised, <c>false</c> otherwise.</returns>
        /// <param name="screenPoint">Screen point.</param>
        /// <param name="eventCamera">Event camera.</param>
        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Returning false while this object or any parent is inactive makes uGUI raycasts skip
            // this graphic. Hidden panels then receive no clicks, and the errors from raycasting
            // disabled canvases described above are avoided.
            return this.gameObject.activeInHierarchy;
        }
    }
}
