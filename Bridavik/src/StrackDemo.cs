using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StrackDemo : MonoBehaviour {
    Stack<string> stack;
	// Use this for initialization
	void Start () {
        // The 3 is only an initial capacity; the stack still grows past it.
        stack = new Stack<string>(3);
        if (stack.Count > 0)
        {
            string str = stack.Peek();
            Debug.Log(str);
        }
	}
	
	// Update is called once per frame
	void Update () {
	 
	}
}
