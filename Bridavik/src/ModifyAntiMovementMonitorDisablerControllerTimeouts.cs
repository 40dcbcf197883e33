/*
 * On Start, copies its two timeouts onto each model in the anti-movement controller singleton,
 * then turns the master cursor on in the Home level and off in the VideoPlayer level. The
 * controller's Awake must already have set its instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModifyAntiMovementMonitorDisablerControllerTimeouts : MonoBehaviour
{
    /// <summary>
    /// Seconds counted from when stillness starts: if it starts at 100, the cursor state is reached
    /// after 105 and the disabled state after 120.
    /// </summary>
    public float disableFullyTimeThresholds = 20.0f;
    public float disableCursorTimeThresholds = 5.0f;

    private void Start() 
    {
        AntiMovementMonitorDisablerController antiMovementManager = AntiMovementMonitorDisablerController.instance;
        
        // Only gameObjectModels get these values; ps4GameObjectModels keep their own thresholds.
        for ( int i = 0; i < antiMovementManager.gameObjectModels.Length; i++ )
        {
            antiMovementManager.gameObjectModels[i].disableFullyTimeThreshold = disableFullyTimeThresholds;
            antiMovementManager.gameObjectModels[i].disableCursorTimeThreshold = disableCursorTimeThresholds;
        }

        // The master cursor is enabled in the Home level and disabled in the VideoPlayer level;
        // other scenes leave it as it is.
        if ( MotionControllerInputFancyInControl.instance != null )
        {
            if ( SceneManager.GetActiveScene().name == TransitionController.ActiveLevels[(int)Levels.Home] )
            {
                MotionControllerInputFancyInControl
                    .instance
                    .ToggleMasterCursorEnableDisable(true);
            }
            else if ( SceneManager.GetActiveScene().name == TransitionController.ActiveLevels[(int)Levels.VideoPlayer] )
            {
                MotionControllerInputFancyInControl
                    .instance
                    .ToggleMasterCursorEnableDisable(false);
            }
        } else  {
            return;
        }
    }

    private void Update()
    {

    }
}
