/*
 * Lets sliders and pointer clicks recolor the object; a Renderer's material takes priority, and a
 * Light is used only when there is no Renderer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeColor : MonoBehaviour, IPointerClickHandler
{
    private void OnEnable()
    {
    }

    public void SetRed (float value)
    {
        OnValueChanged (value, 0);
    }

    public void SetGreen (float value)
    {
        OnValueChanged (value, 1);
    }

    public void SetBlue (float value)
    {
        OnValueChanged (value, 2);
    }

    /// <summary>
    /// Reads the current color, replaces one channel (0 red, 1 green, 2 blue) and writes the color
    /// back; when the object has neither a Renderer nor a Light, the result is not applied
    /// anywhere.
    /// </summary>
    public void OnValueChanged( float value, int channel )
    {
        Color newColor = Color.white;
        if (GetComponent<Renderer> () != null) {
            newColor = GetComponent<Renderer> ().material.color;
        } else if (GetComponent<Light> () != null) {
            newColor = GetComponent<Light> ().color;
        }

        newColor[channel] = value;
        if (GetComponent<Renderer> () != null) {
            GetComponent<Renderer> ().material.color = newColor;
        } else if (GetComponent<Light> () != null) {
            GetComponent<Light> ().color = newColor;
        }
    }

    /// <summary>
    /// Picks a random opaque color, with alpha 1, using the same Renderer-before-Light priority.
    /// </summary>
    public void OnPointerClick (PointerEventData data)
    {
        if (GetComponent<Renderer> () != null) {
            GetComponent<Renderer> ().material.color = new Color (Random.value, Random.value, Random.value, 1);
        } else if (GetComponent<Light> () != null) {
            GetComponent<Light> ().color = new Color (Random.value, Random.value, Random.value, 1);
        }
    }
}
