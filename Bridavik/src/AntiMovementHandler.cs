using UnityEngine;

/// <summary>
/// Shows each controller's mesh and cursor while it moves and hides them when idle, keeping at
/// least minimumSimultaneousControllers visible.
/// </summary>
public class AntiMovementHandler : MonoBehaviour {

    public GameObject[] controllerObjectsToDisable;
    private GameObject[] renderObjectsForControllers;
    public int minimumSimultaneousControllers = 1;

    private bool[] rendersObjectsVisible;

    public int currentlyVisibleObjects
    {
        get
        {
            int count = 0;
            // Reads an array that Start allocates, so this must not be used before Start has run.
            for(int index = 0; index < rendersObjectsVisible.Length; index++)
            {
                if (rendersObjectsVisible[index])
                    count += 1;
            }

            return count;
        }
    }

	// Use this for initialization
	public virtual void Start () {
        // The handler is attached before the arrays exist, so events that arrive must not come
        // before Start finishes.
        AntiMovementMonitorDisablerController.instance.OnObjectActivityStateChanged += ObjectActivityStateChanged;
        
        // These two arrays line up with controllerObjectsToDisable index by index.
        renderObjectsForControllers = new GameObject[controllerObjectsToDisable.Length];
        rendersObjectsVisible = new bool[controllerObjectsToDisable.Length];

        //Assumption!  The hieracrhy must be at least two gameobjects deep.  The parent is the primary controller gameobject,
        //on which there is a collider that is actually used for clicking and interaction. the CHILD is the game object that holds the
        //MESHRENDERER.  This is why we are finding children and using them in this way
        for(int index = 0; index < controllerObjectsToDisable.Length; index++)
        {
            // GetChild(0) throws if a controller has no child.
            renderObjectsForControllers[index] = controllerObjectsToDisable[index].transform.GetChild(0).gameObject;
            rendersObjectsVisible[index] = false;
        }
    }

    void OnDestroy()
    {
        if (AntiMovementMonitorDisablerController.instance != null)
        {
            AntiMovementMonitorDisablerController.instance.OnObjectActivityStateChanged -= ObjectActivityStateChanged;
        }
    }

    

    public void ObjectActivityStateChanged(AntiMovementObject objectThatChanged)
    {
        for(int i = 0; i < controllerObjectsToDisable.Length; i++)
        {
            // Events for transforms not in controllerObjectsToDisable are ignored.
            if(objectThatChanged.obj == controllerObjectsToDisable[i].transform)
            {
                switch (objectThatChanged.movementState)
                {
                    case AntiMovementObject.MovementState.Disabled:
                        {
                            //disable the visuals now.  this will bypass the waiting in case the other guy is sketchy.
                            //don't disable the ONLY VISIBLE ONE
                            if(currentlyVisibleObjects <= minimumSimultaneousControllers)
                            {
                                //do not disable the visuals or the last controller. only disable the anchor
                            }
                            else
                            {
                                rendersObjectsVisible[i] = false;
                                SetVisibilityOfMesh(false, renderObjectsForControllers[i].transform.gameObject);
                                SetVisibilityOfCursor(false, objectThatChanged.obj.gameObject);
                            }
                            break;
                        }
                    case AntiMovementObject.MovementState.Moving:
                        {
                            rendersObjectsVisible[i] = true;
                            SetVisibilityOfMesh(true, renderObjectsForControllers[i].transform.gameObject);
                            SetVisibilityOfCursor(true, objectThatChanged.obj.gameObject);
                            break;
                        }
                    case AntiMovementObject.MovementState.UnmovingAndConsideringDisabling:
                        {
                            break;
                        }
                    // Only the cursor is hidden here, so the mesh stays visible and the visible
                    // count is unchanged.
                    case AntiMovementObject.MovementState.UnmovingAndCursorShouldDisable:
                        {
                            SetVisibilityOfCursor(false, objectThatChanged.obj.gameObject);
                            break;
                        }
                }
            }
        }
    }

    public void SetVisibilityOfMesh(bool enable, GameObject go)
    {
        go.SetActive(enable);
    }

    public void SetVisibilityOfAllMeshes(bool enable)
    {
        if (renderObjectsForControllers != null)
        {
            for (int i = 0; i < renderObjectsForControllers.Length; i++)
            {
                SetVisibilityOfMesh(enable, renderObjectsForControllers[i]);
            }
        }
    }

    /// <summary>
    /// Subclasses must override this, because the Moving, Disabled and cursor cases all call it.
    /// </summary>
    public virtual void SetVisibilityOfCursor(bool enable, GameObject go)
    {
        Debug.LogError("calling the base? WHAT? this should not happen.");
        throw new System.NotImplementedException();
    }

    

}
