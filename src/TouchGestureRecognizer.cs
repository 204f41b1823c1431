using UnityEngine;
using System.Collections.Generic;

public class TouchGestureRecognizer : MonoBehaviour {

   //public variables for detection parameters
   [SerializeField]
   float swipeVelocity = 80.0f;

   //other fields
   private class TouchInfo {
      public Vector2 startPosition = Vector2.zero;
      public Vector2 endPositionLastFrame = Vector2.zero;
      public Vector2 endPosition = Vector2.zero;

      public TouchInfo() : this(Vector2.zero) { }
      public TouchInfo(Vector2 initialPosition) {
         startPosition = endPosition = initialPosition;
      }

      public Vector2 DeltaPosition {
         get {
            return endPosition - endPositionLastFrame;
         }
      }
   }
   const float TAP_TOLERANCE = 44.0f; //44 pixels is considered still worthy of a tap gesture
   /// <summary>
   /// Squared so that distances can be compared through sqrMagnitude: 44 * 44 = 1936.
   /// </summary>
   static readonly float SQR_TAP_TOLERANCE = TAP_TOLERANCE * TAP_TOLERANCE; //44 pixels is considered still worthy of a tap gesture
   const float PINCH_EPSILON = 1.0f;
   const float ROTATE_EPSILON = 1.0f;
   const float DRAG_EPSILON = 0.001f;

   /// <summary>
   /// Taken once, in Start, so later screen size changes are not reflected.
   /// </summary>
   Vector2 screenCenter;

   TouchInfo mouseInfo;
   Dictionary<int, TouchInfo> touchInfos = new Dictionary<int, TouchInfo>();

   /// <summary>
   /// float.MinValue means no earlier sample, so the first sample after a reset only records a
   /// baseline and fires no pinch or rotate.
   /// </summary>
   float lastPinchMagnitude = float.MinValue;
   float lastTouchAngle = float.MinValue;
   float sqrVelocity;

   /// <summary>
   /// Held until every finger lifts, even if this finger lifts first.
   /// </summary>
   int firstTouchId = int.MinValue; //the id of the first touch to make contact - used to keep track of what dictates swipe and drag

   Vector2 lastMousePos = Vector2.zero;

   //signatures of the events that this class fires
   public delegate void FingerTapDelegate(Vector2 position, int touchId);
   public delegate void FingersGestureDelegate(Vector2 delta, int numFingers);
   public delegate void FingerDragDelegate(Vector2 startPosition, Vector2 endPosition, int numFingers);
   public delegate void TwoFingerGestureDelegate(float diff);

   //the events this class fires
   public event FingerTapDelegate OnTapEvent;
   public event FingersGestureDelegate OnSwipeEvent;
   public event FingerDragDelegate OnDragEvent;
   public event FingerDragDelegate OnRelativeDragEvent; //same as OnDragEvent except it always reports the initial location together with the current location
   public event FingersGestureDelegate OnDragEndEvent;
   public event TwoFingerGestureDelegate OnPinchEvent;
   public event TwoFingerGestureDelegate OnRotateEvent;

   void Start() {
      // Computed once, so changing swipeVelocity after Start has no effect. The checks divide
      // squared pixels by seconds: at 80, a 10 pixel final frame at 1/60 s gives 100 * 60 = 6000,
      // which is under 6400, so there is no swipe.
      sqrVelocity = swipeVelocity * swipeVelocity;
      screenCenter = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);
   }

   void Update() {
      HandleTouchInputs();
   }

   void HandleMouseInputs() {
      KeyCode secondFingerKey = KeyCode.LeftAlt;
      int numFingers = 1;
      if (Input.GetKey(secondFingerKey)) {
         numFingers = 2;
      }

      if (Input.GetMouseButtonUp(0)) {
         // Guards a release that has no recorded press.
         if (mouseInfo == null) return;
         Vector2 diff = mouseInfo.endPosition - mouseInfo.startPosition;
         if (diff.sqrMagnitude < SQR_TAP_TOLERANCE) {
            //tap event
            if (OnTapEvent != null) OnTapEvent(mouseInfo.endPosition, 0);
         } else {
            //not a tap?
            Vector2 normalized = diff.normalized;
            if (OnSwipeEvent != null) {
               // Measures movement since the last reported drag position, not the last frame.
               if (((Vector2) Input.mousePosition - lastMousePos).sqrMagnitude/Time.deltaTime >= sqrVelocity) OnSwipeEvent(normalized, numFingers);
            }
            if (OnDragEndEvent != null) OnDragEndEvent(normalized, numFingers);
         }
             
         // Clears the state so the next press starts a new baseline.
         mouseInfo = null;
         lastMousePos = Vector2.zero;
         lastPinchMagnitude = float.MinValue;
         lastTouchAngle = float.MinValue;
      }

      if (!Input.GetMouseButton(0)) return;
      //mouse up and down the entire time
      if (Input.GetMouseButtonDown(0)) {
         mouseInfo = new TouchInfo();
         mouseInfo.startPosition = Input.mousePosition;
         lastMousePos = Input.mousePosition;
      }
      mouseInfo.endPosition = Input.mousePosition;

      Vector2 deltaPos = mouseInfo.endPosition - lastMousePos;
      // Drag is reported in steps of at least 44 pixels, because lastMousePos moves only when an
      // event fires.
      if (deltaPos.sqrMagnitude >= SQR_TAP_TOLERANCE) {
         if (OnDragEvent != null) OnDragEvent(lastMousePos, mouseInfo.endPosition, numFingers); //update the last mouse pos and then send that update up
         if (OnRelativeDragEvent != null) OnRelativeDragEvent(mouseInfo.startPosition, mouseInfo.endPosition, numFingers);
         lastMousePos = Input.mousePosition;
      }
      
      if (numFingers == 2) {
         //fake a second finger with the alt key
         Vector2 touch2 = mouseInfo.endPosition - screenCenter;
         float pinch = touch2.magnitude - lastPinchMagnitude;
         // The baseline moves only once the change reaches the epsilon, so small moves add up
         // across frames instead of being lost.
         if (lastPinchMagnitude == float.MinValue || Mathf.Abs(pinch) >= PINCH_EPSILON) { //sending very small pinches and rotations sometimes has a really adverse affect
            if (OnPinchEvent != null && lastPinchMagnitude != float.MinValue) OnPinchEvent(pinch);

            lastPinchMagnitude = touch2.magnitude;
         }

         //now rotating
         float touchAngle = RelativeAngle(touch2);
         // DeltaAngle gives the shortest signed step: from 350 to 10 it is 20, not -340.
         float deltaAngle = Mathf.DeltaAngle(lastTouchAngle, touchAngle);
         if (lastTouchAngle == float.MinValue || Mathf.Abs(deltaAngle) >= ROTATE_EPSILON) {
            if (OnRotateEvent != null && lastTouchAngle != float.MinValue) OnRotateEvent(deltaAngle);

            lastTouchAngle = touchAngle;
         }
      }
   }

   void HandleTouchInputs() {
      Touch[] touches = Input.touches;
      int numTouches = touches.Length;
      if (numTouches == 0) {         
         lastPinchMagnitude = float.MinValue;
         lastTouchAngle = float.MinValue;
         firstTouchId = int.MinValue;
         return;
      }

      Vector2 swipeDirection = Vector2.zero;
      TouchInfo mainTouchInfo = null;
      bool passesVelocity = false;
      for (int i = 0; i < numTouches; ++i) {
         Touch touch = touches[i];
         TouchInfo touchInfo = null;
         // For a known finger the previous end becomes last frame, so DeltaPosition is this
         // frame's movement. A new finger starts with zero delta.
         if (touchInfos.ContainsKey(touch.fingerId)) {
            touchInfo = touchInfos[touch.fingerId];
            touchInfo.endPositionLastFrame = touchInfo.endPosition;
         } else {
            touchInfo = new TouchInfo();
            touchInfos[touch.fingerId] = touchInfo;
            touchInfo.startPosition = touch.position;
            touchInfo.endPositionLastFrame = touch.position;
         }
         touchInfo.endPosition = touch.position;

         if (firstTouchId == int.MinValue) firstTouchId = touch.fingerId;

         // A stationary primary finger sets no main touch, so no drag fires that frame.
         if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
            if (firstTouchId == touch.fingerId) {
               if (mainTouchInfo == null) {
                  mainTouchInfo = touchInfo;
               }
            }
         } else if (touch.phase == TouchPhase.Ended) {
            Vector2 diff = touchInfo.endPosition - touchInfo.startPosition;
            // Any finger released within tolerance taps, but only the primary finger's release
            // gives a swipe direction.
            if (diff.sqrMagnitude < SQR_TAP_TOLERANCE) {
               //tap
               if (OnTapEvent != null) OnTapEvent(touchInfo.endPosition, touch.fingerId);
            } else if (firstTouchId == touch.fingerId) {
               //swipe needs velocity
               if (swipeDirection == Vector2.zero) swipeDirection = diff.normalized; //only set if it equals zero
               // Velocity uses only the final frame's movement, not the whole gesture.
               if (touchInfo.DeltaPosition.sqrMagnitude/Time.deltaTime >= sqrVelocity) passesVelocity = true;
            }

            // Removed before the two-finger check, so a lifting finger ends pinch and rotate.
            touchInfos.Remove(touch.fingerId);
         } else if (touch.phase == TouchPhase.Canceled) {
            // A canceled finger neither taps nor swipes, and is forgotten like a lifted one.
            touchInfos.Remove(touch.fingerId);
         }
      }

      bool largeEnoughDrag = false;
      if (mainTouchInfo != null) {
         Vector2 dragDiff = mainTouchInfo.endPosition - mainTouchInfo.startPosition;
         largeEnoughDrag = dragDiff.sqrMagnitude >= SQR_TAP_TOLERANCE;
      }
      // Both need a total move of at least 44 pixels from the start. numTouches also counts
      // fingers ending this frame.
      if (OnDragEvent != null && largeEnoughDrag) OnDragEvent(mainTouchInfo.endPositionLastFrame, mainTouchInfo.endPosition, numTouches);
      if (OnRelativeDragEvent != null && largeEnoughDrag) OnRelativeDragEvent(mainTouchInfo.startPosition, mainTouchInfo.endPosition, numTouches);

      // Drag end fires on every non-tap primary release, and swipe also needs the velocity check.
      if (swipeDirection != Vector2.zero) {
         if (OnSwipeEvent != null && passesVelocity) OnSwipeEvent(swipeDirection, numTouches);
         if (OnDragEndEvent != null) OnDragEndEvent(swipeDirection, numTouches);
      }

      //two non-tap simultaneous touches would indicate a possible rotation or pinch
      if (touchInfos.Count == 2) {
         //use the first touch id as the rotation and pinch factor
         List<TouchInfo> sortedTouchList = new List<TouchInfo>();
         TouchInfo firstTouchInfo;
         // The primary goes first so the vector points from it to the other finger. If it has
         // lifted, the order follows dictionary enumeration.
         if (touchInfos.TryGetValue(firstTouchId, out firstTouchInfo)) sortedTouchList.Add(firstTouchInfo);
         foreach (KeyValuePair<int, TouchInfo> kvp in touchInfos) {
            if (sortedTouchList.Contains(kvp.Value)) continue;
            sortedTouchList.Add(kvp.Value);
         }
         //now the 0 index will be the primary touch id

         Vector2 twoTapDiff = sortedTouchList[1].endPosition - sortedTouchList[0].endPosition;

         float touchAngle = RelativeAngle(twoTapDiff);
         float deltaAngle = Mathf.DeltaAngle(lastTouchAngle, touchAngle);
         if (lastTouchAngle == float.MinValue || Mathf.Abs(deltaAngle) >= ROTATE_EPSILON) {
            if (OnRotateEvent != null && lastTouchAngle != float.MinValue) OnRotateEvent(deltaAngle);
            
            lastTouchAngle = touchAngle;
         }

         float touchDiff = twoTapDiff.magnitude;
         float pinch = touchDiff - lastPinchMagnitude;
         if (lastPinchMagnitude == float.MinValue || Mathf.Abs(pinch) >= PINCH_EPSILON) { //sending very small pinches and rotations sometimes has a really adverse affect
            if (OnPinchEvent != null && lastPinchMagnitude != float.MinValue) OnPinchEvent(pinch);

            lastPinchMagnitude = touchDiff;
         }
      }
   }

   //angle of direction from the right vector (the regular system the angle() function uses follows convention, but manual touch controls are measured clockwise from the right vector so we need to correct with the cross product)
   //this is measured in degrees clockwise from the right, so if you pass a direction up it will return 90 degrees
   float RelativeAngle(Vector2 direction) {
      float angle = Vector2.Angle(direction, Vector2.right);
      //angle from the right vector to the direction (0 to 180 degrees, so we need to determine if it should be actually 180-360)
      Vector3 cross = Vector3.Cross(direction, Vector2.right);
      // Vector2 converts with z = 0, so z equals -direction.y: (0,-1) gives z = 1 and 90 becomes
      // 270, while (0,1) stays 90.
      if (cross.z > 0) {
         angle = 360 - angle;
      }
      return angle;
   }
}
