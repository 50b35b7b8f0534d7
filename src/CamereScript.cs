using UnityEngine;

/// <summary>
/// Snaps the camera to the nearest 320x240 screen cell around the player, so the view jumps a whole
/// screen at a time instead of scrolling.
/// </summary>
public class CamereScript : MonoBehaviour
{
    Transform pl;

    // Start is called before the first frame update
    void Start()
    {
        // Windowed 640x480 at 60 Hz; the cell size below is half of this resolution.
        Screen.SetResolution(640, 480, false, 60);
        // Needs exactly one object tagged Player in the scene before Start, or the lookup throws.
        pl = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        //0 320 640/0 0 240 480
        this.transform.localPosition = new Vector3(Mathf.RoundToInt(pl.position.x / 320) * 320, Mathf.RoundToInt(pl.position.y / 240) * 240, 0);
    }
}
