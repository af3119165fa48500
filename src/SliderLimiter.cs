/*
 * Clamps this object's local x between -1316 and -588 every frame. The new Vector3 also sets local
 * z to 0.
 */
using UnityEngine;

public class SliderLimiter : MonoBehaviour
{
    void Start()
    {

    }


    void Update()
    {
        if (transform.localPosition.x < -1316)
        {
            transform.localPosition = new Vector3(-1316, transform.localPosition.y);
        }
        else if (transform.localPosition.x > -588)
        {
            transform.localPosition = new Vector3(-588, transform.localPosition.y);
        }
    }
}
