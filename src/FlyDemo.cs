/*
 * Each frame, accumulates elapsed time and sets the local Z position to the cosine of that time
 * divided by Speed, scaled by Height.
 */
using UnityEngine;

///<summary>
/// 物体飞行Demo---飞行的东西不会控制方向
///</summary>

public class FlyDemo : MonoBehaviour {

    private Transform t;
    private float time;

    public float Speed = 1;
    public float Height = 1;
    // Use this for initialization
    void Start ()
    {
        t = transform;
    }
	
	// Update is called once per frame
	void Update () {
        time += Time.deltaTime;
        // A larger Speed slows the cycle; with Speed 1, a time of π gives -1.
        float y = Mathf.Cos(time/Speed);
        // Local X and Y are reset to zero every frame.
        t.localPosition = new Vector3(0,0, y * Height);
	}
}
