using UnityEngine;

/// <summary>
/// Door that opens once its linked key is taken: it plays the open animation and becomes a trigger
/// so the player passes through.
/// </summary>
public class Rock : MonoBehaviour
{
    /// <summary>
    /// ky must be assigned, or Update throws.
    /// </summary>
    public keydesu ky;
    Animator an;
    BoxCollider2D bc;

    // Start is called before the first frame update
    void Start()
    {
        an = GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if(ky.nai == true)
        {
            an.SetBool("open", true);
            bc.isTrigger = true;
        }
    }
}
