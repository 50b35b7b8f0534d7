using UnityEngine;

/// <summary>
/// Checkpoint flag: lights up on first player contact and spawns the effect only once.
/// </summary>
public class Flag : MonoBehaviour
{
    Animator an;
    bool lights;
    public GameObject syuba;
    private SpriteRenderer s;

    // Start is called before the first frame update
    void Start()
    {
        lights = false;
        an = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once set, lights is never cleared, so the animator parameter stays at 1 for the rest of
        // the scene.
        if(lights == true)
        {
            an.SetInteger("touch", 1);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            // Guards the spawn so later touches do not create more effects.
            if (lights != true)
            {
                Instantiate(syuba,transform.position,transform.rotation);
            }
            lights = true;
        }
        
    }

}
