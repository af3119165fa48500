/*
 * Spins this object around its z axis by speed degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float speed;
    void Start()
    {
        
    }

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed*Time.deltaTime));
    }
}
