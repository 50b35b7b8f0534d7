/*
 * Moves a Rigidbody2D back and forth through the movePoint positions in array order. Start puts
 * the body on the first point. Each FixedUpdate steps it toward the next point, snaps it there
 * within 0.1 units, and reverses direction at either end.
 */
using UnityEngine;

public class Movementblock : MonoBehaviour
{
    [Header("movepoints")]
    public GameObject[] movePoint;

    private Rigidbody2D rb;
    /// <summary>
    /// Index of the point last reached; the target is one step beyond it in the current direction.
    /// </summary>
    private int nowPoint;
    /// <summary>
    /// True while travelling from the last point back toward index 0.
    /// </summary>
    private bool returnPoint;

    [Header("speed")]
    public float speed = 1.0f;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        if (movePoint != null && movePoint.Length > 0 && rb != null)
        {
            rb.position = movePoint[0].transform.position;
        }
    }

    void FixedUpdate()
    {
        // With fewer than two points there is nothing to travel between, so the body stays still.
        if (movePoint != null && movePoint.Length > 1 && rb != null)
        {
            if (!returnPoint)
            {
                int target = nowPoint + 1;
                if (Vector2.Distance(transform.position, movePoint[target].transform.position) > 0.1f)
                {
                    Vector2 newPosition = Vector2.MoveTowards(transform.position,
                                                              movePoint[target].transform.position,
                                                              speed * Time.deltaTime);
                    rb.MovePosition(newPosition);
                }
                else
                {
                    rb.MovePosition(movePoint[target].transform.position);
                    nowPoint++;
                    // With three points, reaching index 2 gives 2 + 1 >= 3, so the path turns
                    // back.
                    if (nowPoint + 1 >= movePoint.Length)
                    {
                        returnPoint = true;
                    }
                }
            }
            else
            {
                int target = nowPoint - 1;
                if (Vector2.Distance(transform.position, movePoint[target].transform.position) > 0.1f)
                {
                    Vector2 newPosition = Vector2.MoveTowards(transform.position,
                                                              movePoint[target].transform.position,
                                                              speed * Time.deltaTime);
                    rb.MovePosition(newPosition);
                }
                else
                {
                    rb.MovePosition(movePoint[target].transform.position);
                    nowPoint--;
                    // Reaching index 0 sends the body forward again.
                    if (nowPoint <= 0)
                    {
                        returnPoint = false;
                    }
                }
            }
        }
    }
}
