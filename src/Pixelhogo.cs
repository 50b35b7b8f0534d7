/*
 * Rounds the local position to whole units each Update for drawing, then restores the unrounded
 * position after rendering so motion keeps its fractions.
 */
using UnityEngine;

public class Pixelhogo : MonoBehaviour
{
    Vector3 cashPosition;

    // Update is called once per frame
    void Update()
    {
        cashPosition = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(cashPosition.x), Mathf.RoundToInt(cashPosition.y),0);
    }

    void OnRenderObject()
    {
        //描画が終わったら元の値を代入
        transform.localPosition = cashPosition;
    }
}
