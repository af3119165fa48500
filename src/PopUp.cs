/*
 * A component with empty Start and Update methods; attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour
{
    void Start()
    {
    }


    void Update()
    {
    }
}
