/*
 * Keeps a trigger 8 units below the player at x = 0. It destroys any block or power-up carrying
 * one of the listed tags that enters it.
 */
using UnityEngine;

public class DestroyBlocks : MonoBehaviour {

    public GameObject player;
    void Update()
    {
        transform.position = new Vector3(0, player.transform.position.y - 8, 0);
    }
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "FinishBlack" || col.tag == "FinishWhite" || col.tag == "pu_smallobstacles" || col.tag == "pu_asteroids")
        {
            Destroy(col.gameObject);
        }
    }
}
