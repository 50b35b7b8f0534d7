using UnityEngine;

/// <summary>
/// Keeps the box collider the same size as a tiled or sliced sprite every frame, so resizing the
/// sprite resizes its hitbox.
/// </summary>
[ExecuteInEditMode]
public class Collidersett : MonoBehaviour
{
    BoxCollider2D bx;
    SpriteRenderer sp;

    // Start is called before the first frame update
    void Start()
    {
        bx = GetComponent<BoxCollider2D>();
        sp = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Sprite size is in local units, matching the collider's local size.
        bx.size = sp.size;
    }
}
