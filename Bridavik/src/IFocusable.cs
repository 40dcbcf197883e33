/*
 * Contract for focusable items: tabs with optional delay, focus, blur, position.
 */
using UnityEngine;

public interface IFocusable
{
    void CreateTab(float delay = 0);
    void DestroyTab(float delay = 0);
    void Focus();
    void Blur();
    Vector3 position { get; }
}
