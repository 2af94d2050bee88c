using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace DigitalRubyShared
{
    /// <summary>
    /// Gesture handled delegate
    /// </summary>
    /// <param name="gesture">Gesture that was handled.</param>
    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

    /// <summary>
    /// Gesture updated delegate
    /// </summary>
    /// <param name="gesture">Gesture recognizer that was updated</param>
    /// <param name="touches">Touches causing the update</param>
    public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

    /// <summary>
    /// D-pad item
    /// </summary>
    public enum FingersDPadItem
    {
        /// <summary>
        /// Up arrow
        /// </summary>
        Up,

        /// <summary>
        /// Right arrow
        /// </summary>
        Right,

        /// <summary>
        /// Down arrow
        /// </summary>
        Down,

        /// <summary>
        /// Left arrow
        /// </summary>
        Left,

        /// <summary>
        /// Center
        /// </summary>
        Center
    }

    /// <summary>
    /// Gesture recognizer state
    /// </summary>
    public enum GestureRecognizerState
    {
        /// <summary>
        /// Possible, indicates default state
        /// </summary>
        Possible = 0x01,

        /// <summary>
        /// Gesture has began
        /// </summary>
        Began = 0x02,

        /// <summary>
        /// Gesture is executing
        /// </summary>
        Executing = 0x04,

        /// <summary>
        /// Gesture ended
        /// </summary>
        Ended = 0x08,

        /// <summary>
        /// Gesture ended but waiting for callback to complete
        /// </summary>
        EndPending = 0x10,

        /// <summary>
        /// Gesture failed
        /// </summary>
        Failed = 0x20
    }

    /// <summary>
    /// Swipe gesture recognizer direction
    /// </summary>
    public enum SwipeGestureRecognizerDirection
    {
        /// <summary>
        /// Left
        /// </summary>
        Left = 0,

        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Down
        /// </summary>
        Down,

        /// <summary>
        /// Up
        /// </summary>
        Up,

        /// <summary>
        /// Any
        /// </summary>
        Any
    }
}
