using UnityEngine;

/// <summary>
/// Singleton that watches each model's local rotation and moves it through Moving,
/// UnmovingAndConsideringDisabling, UnmovingAndCursorShouldDisable and Disabled, raising an event
/// on every change.
/// </summary>
public class AntiMovementMonitorDisablerController : MonoBehaviour 
{
    public static AntiMovementMonitorDisablerController instance { get { return _instance; } }
    private static AntiMovementMonitorDisablerController _instance;
    
    public AntiMovementObject[] gameObjectModels;

    public AntiMovementObject[] ps4GameObjectModels;

    public delegate void ObjectActivityStateChanged (AntiMovementObject trackedObject);
    /// <summary>
    /// Raised once per state change, with the model that changed; subscribers read its
    /// movementState.
    /// </summary>
    public event ObjectActivityStateChanged OnObjectActivityStateChanged;

    private void Awake()
    {
        if ( _instance == null ) {
            _instance = this;
        } else {
            // A second copy is destroyed at once, and the return keeps it from calling Init on the
            // models again.
            DestroyImmediate(gameObject);
            return;
        }
        // Survives scene loads, so per-scene settings change these models rather than replacing
        // them.
        DontDestroyOnLoad(gameObject);

        for ( int i = 0; i < gameObjectModels.Length; i++ ) {
            gameObjectModels[i].Init();
        }
    }

    private void Update()
    {
        for ( int i = 0; i < gameObjectModels.Length; i++ ) {
            var model = gameObjectModels[i];

            // lastPosition is only seeded once all three Euler components are away from zero;
            // until then the delta is taken against its previous value.
            if ( !model.initializedFirstTime ) {
                // if we start at zero, we must choose a different starting place.
                if ( Mathf.Approximately(model.obj.localRotation.eulerAngles.x, 0) == false &&
                    Mathf.Approximately(model.obj.localRotation.eulerAngles.y, 0) == false &&
                    Mathf.Approximately(model.obj.localRotation.eulerAngles.z, 0) == false ) {
                    model.lastPosition = model.obj.localRotation.eulerAngles;
                    model.initializedFirstTime = true;
                }
            }
            // calc how much the object moved from previous loop to this loop.
            model.deltaPosition = model.lastPosition - model.obj.localRotation.eulerAngles;

            // Get object's movement
            float objectMovement = model.deltaPosition.magnitude;

            // Inactivity is detected
            if ( objectMovement < model.disableIfMovementLessThanThisValue ) 
            {
                // (first-time) Since inactivity has been detected, and we're
                // currently in a mouse-is-active state, what we do is reset our caches to
                // accomodate for dectecting spastic mouse recovery once again.
                if ( model.movementState == AntiMovementObject.MovementState.Moving && 
                    model.frameCacheAverage < 0.1f ) {
                    // Both timeouts below count from this moment, so with 5 and 20 the cursor
                    // hides 5 s after stillness and the model is disabled at 20 s, not 25.
                    model.timeCachedWhenUnmoving = Time.unscaledTime;
                    model.movementState = AntiMovementObject.MovementState.UnmovingAndConsideringDisabling;

                    if ( OnObjectActivityStateChanged != null ) {
                        OnObjectActivityStateChanged(model);
                    }
                }
                else if ( model.movementState == AntiMovementObject.MovementState.UnmovingAndConsideringDisabling ) 
                {
                    // enter cursor disable state
                    if ( Time.unscaledTime > model.disableCursorTimeThreshold + model.timeCachedWhenUnmoving ) {
                        model.movementState = AntiMovementObject.MovementState.UnmovingAndCursorShouldDisable;
                        if ( OnObjectActivityStateChanged != null ) {
                            OnObjectActivityStateChanged(model);
                        }
                    }
                }
                else if ( model.movementState == AntiMovementObject.MovementState.UnmovingAndCursorShouldDisable ) 
                {
                    // enter disabled state
                    if ( Time.unscaledTime > model.disableFullyTimeThreshold + model.timeCachedWhenUnmoving ) {
                        model.movementState = AntiMovementObject.MovementState.Disabled;

                        if ( OnObjectActivityStateChanged != null ) {
                            OnObjectActivityStateChanged(model);
                        }
                    }
                }

                // increment cache pointer (loop to 0 when reaching end)
                model.frameCacheIndexPointer = ( model.frameCacheIndexPointer + 1 ) % model.frameCacheOfInactivity.Length;
                // write to cache
                model.frameCacheOfInactivity[model.frameCacheIndexPointer] = 0;
            }
            // Activity is detected--duplicated methods are used to minimize calls when possible
            else 
            {
                // Being "woken" up means object is showing activity again
                // say we want to detect movement of 10, and the mouse is
                // 1) spastically moving every 1/2 a frame, bouncing around 2
                // 2) then I hold my mouse out at 5 without bouncing for 10 frames,
                // 3) then i finally move the mouse 12 units.
                // This means that my mouse potentially wokeup 10 frames ago, when i should
                // signal it as an "awake mouse."
                // A solution Is to average the frame-cache of the last 20 frames, where the 3rd 
                // part of the example above would cause the following following to be
                // averaged:
                // { 
                //      5, 5, 5, 5, 5, 5, 5, 5, 5, 5, <- meets conditions to disable mouse in the unity cursor disablers (2nd state)
                //      12, 12, 12, 12, 12, 12, 12, 12, 12, 12 <-- current state of mouse four frames later.
                // }
                if ( model.movementState != AntiMovementObject.MovementState.Moving && objectMovement > model.enableIfMovementGreaterThanThisValue ) 
                {
                    // Filling the cache with 1s makes it read as active, so the next stillness
                    // must fill it with 0s again before it counts as idle.
                    for ( int j = 0; j < model.frameCacheOfInactivity.Length; j++ ) {
                        model.frameCacheOfInactivity[j] = 1;
                    }

                    // only do work if we're currently unmoving, otherwise do nothing.
                    model.movementState = AntiMovementObject.MovementState.Moving;

                    // performs a cursor-enable
                    if ( OnObjectActivityStateChanged != null ) {
                        OnObjectActivityStateChanged(model);
                    }
                }

                // increment cache pointer (loop to 0 when reaching end)
                model.frameCacheIndexPointer = ( model.frameCacheIndexPointer + 1 ) % model.frameCacheOfInactivity.Length;
                // write to cache
                model.frameCacheOfInactivity[model.frameCacheIndexPointer] = 1;
            }

            // sum up all of the frame-cache array.
            model.frameCacheAverage = 0;
            for ( int j = 0; j < model.frameCacheOfInactivity.Length; j++ ) {
                model.frameCacheAverage += model.frameCacheOfInactivity[j];
            }
            // Average out the frame-cache array (don't divide by 0, obviously).
            model.frameCacheAverage /= model.frameCacheOfInactivity.Length;

            // Store our position for next loop
            model.lastPosition = Vector3.Lerp(model.lastPosition, model.obj.localRotation.eulerAngles, Time.deltaTime * 5);
        }
    }
}
