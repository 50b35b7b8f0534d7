using UnityEngine;

/// <summary>
/// Title animation: starts the animator's ne state on the Jump button.
/// </summary>
public class shuto : MonoBehaviour
{
    Animator an;

    // Start is called before the first frame update
    void Start()
    {
        an = GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Jump"))
        {
            an.SetBool("ne", true);
        }
    }
}
