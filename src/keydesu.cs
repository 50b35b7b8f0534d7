using UnityEngine;

/// <summary>
/// Key: when touched it sets nai for its door, hides itself and spawns an effect at the door.
/// </summary>
public class keydesu : MonoBehaviour
{
    public GameObject tobira;
    public bool nai;
    public GameObject syuba;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            nai = true;
            // Deactivated, not destroyed, so the door can still read nai.
            gameObject.SetActive(false);
            Instantiate(syuba, tobira.transform.position, syuba.transform.rotation);
            
        }
    }
}
