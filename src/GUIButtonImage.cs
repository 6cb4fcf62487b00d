/*
 * Limits clicks on this UI image to the shape of its polygon collider. Awake caches the collider,
 * and every raycast test asks it.
 */
using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Image whose raycast hits are limited to its polygon collider
/// </summary>
public class GUIButtonImage : Image
{
    PolygonCollider2D ccollider;
    public GUIButtonImage()
    {
    }

    public void Awake()
    {
        ccollider = GetComponent<PolygonCollider2D>();
    }

    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return ccollider.OverlapPoint(screenPoint);
    }
}
