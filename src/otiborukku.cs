/*
 * Once a ray 18 units straight up meets a layer in ol, it unfreezes vertical movement and keeps X
 * and rotation frozen. Its fall speed is capped, and whenever the player is dying it returns to
 * its start position fully frozen.
 */
using UnityEngine;

public class otiborukku : MonoBehaviour
{
    public LayerMask ol;
    Rigidbody2D rd;
    Player pl;
    Vector2 stpos;

    // Start is called before the first frame update
    void Start()
    {
        rd = GetComponent<Rigidbody2D>();
        pl = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        stpos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Physics2D.Raycast(transform.position, Vector2.up, 18,ol))
        {
            rd.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }
        // Clamping to (0, -120) also clears any sideways drift.
        if (rd.velocity.y < -120)
        {
            rd.velocity = new Vector2(0, -120);
        }
        if (pl.deaing)
        {
            transform.position = stpos;
            rd.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;

        }
    }
}
