using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Title screen: grows the sprite 200 units per second in height and starts the first level half a
/// second after Jump.
/// </summary>
public class titte : MonoBehaviour
{
    SpriteRenderer sr;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        sr.size = sr.size + new Vector2(0, 200) * Time.deltaTime;

        if (Input.GetButtonDown("Jump"))
        {
            // Each press queues another load.
            Invoke("go",0.5f);
        }
    }
    void go()
    {
        // Scene index 1 must be the first level, with the title at index 0.
        SceneManager.LoadScene(1);
    }
}
