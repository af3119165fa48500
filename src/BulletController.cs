/*
 * Moves a bullet straight up at Global.bulletSpeed units per second. On hitting a FinishBlack
 * collider it queues that block in Global.boxesToKill and destroys itself.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {

    float spd;

	// Use this for initialization
	void Start () {
        spd = Global.bulletSpeed;
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = new Vector3(transform.position.x, transform.position.y + spd * Time.deltaTime, transform.position.z);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "FinishBlack")
        {
            Global.boxesToKill.Add(col.gameObject.transform);

            // Retagging keeps a second bullet from queueing the same block twice.
            col.tag = "Neutral";
            Destroy(this.gameObject);
        }
    }
}
