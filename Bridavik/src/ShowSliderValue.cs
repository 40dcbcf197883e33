/*
 * Shows a slider value from 0 to 1 as a whole percentage, so 0.456 gives 46%.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class ShowSliderValue : MonoBehaviour
{

    public void UpdateLabel(float value)
    {
        Text myText = GetComponent<Text>();

        if (myText != null)
        {
            myText.text = Mathf.RoundToInt(value * 100) + "%";
        }
    }

}
