using UnityEngine;

/// <summary>
/// Removes its object kietime seconds after it appears, used for short-lived spawned effects.
/// </summary>
public class kietyaune : MonoBehaviour
{
    public float kietime;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(this.gameObject, kietime);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
