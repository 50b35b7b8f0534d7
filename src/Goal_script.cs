/*
 * Sets the animator's "cl" flag when the player enters the trigger and, two seconds later, loads
 * the next scene by build index. Each frame it also places anmaku at the player's position snapped
 * to a grid of 320 by 240.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Goal_script : MonoBehaviour
{
    Animator an;

    GameObject ps;
    Vector2 pt;
    public GameObject anmaku;
    // Start is called before the first frame update
    void Start()
    {
        an = GetComponent<Animator>();
        ps = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        pt = ps.transform.position;
        // Example: a player at (500, 100) gives (640, 0), since 500/320 rounds to 2 and 100/240
        // rounds to 0.
        anmaku.transform.position = new Vector3(Mathf.RoundToInt(pt.x / 320) * 320, Mathf.RoundToInt(pt.y / 240) * 240, 0);

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            an.SetBool("cl", true);
            Invoke("tugis", 2f);
        }
    }

    void tugis()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
