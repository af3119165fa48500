/*
 * Snaps this object onto the player every frame, reading Global.player, which
 * PlayerController.Start assigns.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    private void Update()
    {
        transform.position = Global.player.transform.position;
    }
}
