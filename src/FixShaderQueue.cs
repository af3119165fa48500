/*
 * Raises the render queue of this object's material by AddQueue, or of its Projector's material
 * when it has no Renderer.
 */
using UnityEngine;
public class FixShaderQueue : MonoBehaviour {       
    public int AddQueue = 1;
    void Start () {
	    if (GetComponent<Renderer>() != null){
            // sharedMaterial is the material asset itself, so every renderer using it shifts queue
            // too.
            GetComponent<Renderer>().sharedMaterial.renderQueue += AddQueue;
        }
        else {
            Invoke("SetProjectorQueue", 0.1f);
        }
	}
    
    void SetProjectorQueue () {
        GetComponent<Projector>().material.renderQueue += AddQueue;
    }

    void Update () {
    }
}
