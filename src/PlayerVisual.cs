/*
 * Each frame moves the visual object onto the physical object's position, so the sprite follows
 * the physics body.
 */
using UnityEngine;

public class PlayerVisual : MonoBehaviour
{
    private void Update()
    {
        Player.Instance.VisualObject.transform.position = Player.Instance.PhysicalObject.transform.position;
    }
}
