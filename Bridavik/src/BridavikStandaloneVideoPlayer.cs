/*
 * An empty Unity component with no fields or methods, so attaching it changes nothing.
 */
using UnityEngine;
using Bridavik;

public class BridavikStandaloneVideoPlayer : MonoBehaviour
{

}
