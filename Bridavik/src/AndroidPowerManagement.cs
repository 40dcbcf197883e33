using UnityEngine;

public class AndroidPowerManagement : MonoBehaviour 
{	
	// Use this for initialization
	void Start ()
    {	}
	
	// Update is called once per frame
	void Update ()
    {	}
}
