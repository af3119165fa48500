/*
 * Keeps a trigger volume on the player and queues each white block that enters it into
 * Global.magnetized, which PlayerController then pulls in.
 */
using UnityEngine;

public class MagnetController : MonoBehaviour
{
    public Transform player;

    void Update()
    {
        transform.position = player.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("FinishWhite"))
        {
            Global.magnetized.Add(other.transform);
        }
    }


}
