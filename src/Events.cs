/*
 * Publishes the scene's power-up and block prefabs into Global, picks background colours, and
 * spawns obstacles and pickups ahead of the player while gamePlan runs. Start fills cols from the
 * hex strings in colors. changeBg then picks a new target colour every five seconds, and Update
 * eases the camera background towards it each frame. PlayerController starts and stops gamePlan by
 * name. Each tick of gamePlan calls SpawnPowerUP and then SpawnBlocks, and the wait between ticks
 * shrinks as Global.speedY grows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class Events : MonoBehaviour
{
    public Camera cam;
    Color color;
    public string[] colors;

    public GameObject pu_smallObs, pu_magnet, pu_asteroids, blackObs, whiteObs;

    Transform mainEnemy;

    int enemyNum;

    float speed = 3;

    Color[] cols = new Color[10];

    private void Start()
    {
        Global.pu_smallObs = pu_smallObs;
        Global.pu_magnet = pu_magnet;
        Global.pu_asteroids = pu_asteroids;

        Global.blackBlock = blackObs;
        Global.whiteBlock = whiteObs;

        for (int i = 0; i < colors.Length; i++)
        {
            // Each slot gets a randomly chosen entry from colors, so one hex string can fill
            // several slots. The bool that TryParseHtmlString returns is not checked.
            ColorUtility.TryParseHtmlString(colors[Random.Range(0, colors.Length)], out cols[i]);
        }

        StartCoroutine(changeBg());
    }

    IEnumerator changeBg()
    {
        while (true)
        {
            // Only the first colors.Length slots of cols are sampled, which are the slots Start
            // filled.
            color = cols[Random.Range(0, colors.Length)];

            yield return new WaitForSeconds(5);
        }        
        
    }

    int rnd;

    void SpawnBlocks()
    {
        // The int overload of Range excludes 13, so rnd is 0 to 12. Values 0–4 spawn a white block
        // (5 in 13), 5–9 spawn a black one (5 in 13), and 10–12 spawn nothing.
        rnd = Random.Range(0, 13);
        if (rnd < 5)
        {
            // The block spawns 10 to 19 units above the player (the int Range excludes 20), at an
            // x between -2 and 2.5, with a random z rotation. It is added to Global.blocks so that
            // Death can clear it.
            Transform go = Instantiate(Global.whiteBlock, new Vector2(Random.Range(-2.0f, 2.5f), Global.player.transform.position.y + Random.Range(10, 20)),
            Quaternion.Euler(0, 0, Random.Range(0, 360))).transform;
            Global.blocks.Add(go);
        }
        else if (rnd < 10)
        {
            Transform go = Instantiate(Global.blackBlock, new Vector2(Random.Range(-2.0f, 2.5f), Global.player.transform.position.y + Random.Range(10, 20)),
                Quaternion.Euler(0, 0, Random.Range(0, 360))).transform;
            Global.blocks.Add(go);
        }        
    }

    Transform go2;

    void SpawnPowerUP()
    {
        // Only 0, 1 and 2 out of 40 values pick a power-up, so about 3 ticks in 40 (7.5%) spawn
        // one.
        int rnd = Random.Range(0, 40);

        if (rnd < 3)
        {            
            if (rnd == 0)
            {
                go2 = Instantiate(Global.pu_smallObs, new Vector2(Random.Range(-2.0f, 2.5f), Global.player.transform.position.y + Random.Range(10, 20)),
                Quaternion.Euler(0, 0, Random.Range(0, 360))).transform;
            }
            else if (rnd == 1)
            {
                go2 = Instantiate(Global.pu_asteroids, new Vector2(Random.Range(-2.0f, 2.5f), Global.player.transform.position.y + Random.Range(10, 20)),
                Quaternion.Euler(0, 0, Random.Range(0, 360))).transform;
            }
            else if (rnd == 2)
            {
                go2 = Instantiate(Global.pu_magnet, new Vector2(Random.Range(-2.0f, 2.5f), Global.player.transform.position.y + Random.Range(10, 20)),
                Quaternion.Euler(0, 0, Random.Range(0, 360))).transform;
            }
            // Power-ups go into Global.blocks too, so Death and the small-obstacle rescale treat
            // them like blocks.
            Global.blocks.Add(go2);
        }
                

    }

    public IEnumerator gamePlan()
    {

        while (Global.isPlaying)
        {
            SpawnPowerUP();
            SpawnBlocks();

            // The interval is 0.7/speedY seconds: 0.175 s at the starting speed of 4, and 0.1 s at
            // speed 7. Global.isPlaying is only rechecked after each wait.
            yield return new WaitForSeconds(0.7f / Global.speedY);
        }

    }

    private void Update()
    {
        // A lerp factor of 0.8*deltaTime closes a fixed share of the remaining gap each frame, so
        // the colour drifts towards its target instead of snapping.
        cam.backgroundColor = Color.Lerp(cam.backgroundColor, color, 0.8f * Time.deltaTime);
    }
}
