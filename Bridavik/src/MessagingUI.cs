using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The Msg_ methods do nothing. The fields only keep inspector references to the listed objects.
/// </summary>
public class MessagingUI : MonoBehaviour
{
    public GameObject ErrorMessages;

    //--OBSOLETE - USING ERROR GUI INSTEAD
    public GameObject NoConnection;       // No connection to internet (fallback)
    public GameObject LowBandwidth;       // Bandwidth too low to play video
    public GameObject Loading;            // Loading screen
    //--

    #region Static Members (Public)
    public static void Msg_NoConnection()
    {
    }

    public static void Msg_LowBandwidth()
    {
    }

    public static void Msg_GenericError()
    {
    }

    public static void Msg_Video404()
    {
    }

    #endregion
}
