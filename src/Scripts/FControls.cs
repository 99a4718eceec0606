/*
 * A serializable pair of a UI element's RectTransform and a stored initial anchored position,
 * which Unity can save inside a component's fields.
 */
using UnityEngine;

[System.Serializable]
public class FControls
{
    public RectTransform rect;
    public Vector2 initialPos;
}
