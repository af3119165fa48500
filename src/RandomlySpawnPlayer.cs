/*
 * On start, moves this object to a random x within 2.5 units of its placed x, keeping y and z.
 */
using UnityEngine;

public class RandomlySpawnPlayer : MonoBehaviour
{

    void Start()
    {
        transform.position = new Vector3(Random.Range(transform.position.x-2.5f
            , transform.position.x+2.5f),transform.position.y,transform.position.z);
    }

}
