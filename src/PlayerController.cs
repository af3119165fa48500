/*
 * Drives the player: it registers itself and scene references into Global, follows the touch or
 * scrolls upward with the camera, and reacts to trigger contacts. White blocks add score and
 * speed, black ones end the run unless isUntouchable is set, and pickups start power-up
 * coroutines. Touched objects are retagged Neutral and shrunk in Update, and magnetized blocks are
 * pulled in and destroyed once they reach the player. Death turns the score into coins, updates
 * the high score, clears spawned blocks and stops Events.gamePlan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System;

public class PlayerController : MonoBehaviour
{
    CanvasController cc = new CanvasController();

    public BoxCollider mainCollider;

    public GameObject GameOverPanel;

    public Text[] scoreTxt, highScoreTxt;

    public TrailRenderer tr;

    public Camera cam;

    public Rigidbody RB;

    public GameObject evsGO;

    Events evs;

    public Canvas canvas;

    public GameObject[] DisableOnDeath;

    GameObject[] killers;

    GameObject[] coiners;

    bool HasBeen = false;

    Vector2 inPos;

    Resolution res;

    public int speed;

    public int bulletAmount = 5;

    UnityEngine.Object bullet;

    bool isFiring = false;

    Color camColor = new Color();

    DestroyBlocks db;

    public GameObject blockDestroyer;

    public GameObject magnetArea;

    public ParticleSystem magnetParticles;

    float oldSpeed;

    public GameObject manager;

    ShopManager shopManager;

    public Text ingameScore;


    public Animator flasher;

    public bool isUntouchable;

    public Text[] currencies;

    /// <summary>
    /// Refreshes every coin, score and high-score label from PlayerPrefs and Global.score.
    /// Global.IncreaseScore calls it on each point.
    /// </summary>
    public void UpdateScore()
    {
        string scoreVar = PlayerPrefs.GetInt("coins").ToString();
        for (int i = 0; i < currencies.Length; i++)
        {
            currencies[i].text = scoreVar;
        }

        string s = Global.score.ToString();
        for (int i = 0; i < scoreTxt.Length; i++)
        {
            scoreTxt[i].text = s;
        }
        string highS = PlayerPrefs.GetInt("highScore").ToString();
        for (int i = 0; i < highScoreTxt.Length; i++)
        {
            highScoreTxt[i].text = highS;
        }
    }

    private void Start()
    {
        Global.playerController = this;

        Global.flasher = flasher;
        flasher.Play("StartFlash");

        shopManager = manager.GetComponent<ShopManager>();
        Global.shopManager = shopManager;

        db = blockDestroyer.GetComponent<DestroyBlocks>();

        Global.player = gameObject;

        // Blocks placed in the scene before play are registered too, so Death and the
        // small-obstacle rescale reach them.
        GameObject[] blks = GameObject.FindGameObjectsWithTag("FinishWhite");
        for (int i = 0; i < blks.Length; i++)
        {
            Global.blocks.Add(blks[i].transform);
        }

        evs = evsGO.GetComponent<Events>();
        // Loaded once here and reused for every shot in DoPowerUp_asteroids.
        bullet = Resources.Load("Bullet");
        res = Screen.currentResolution;
        tr = GetComponent<TrailRenderer>();
        tr.sortingLayerName = "Foreground";
        // Sets the project-wide gravity, which affects every Rigidbody in the scene.
        Physics.gravity = new Vector2(0, -8);
        UpdateScore();
    }

    public void ShowAd(string zone = "video")
    {
        // Range(0, 20) yields 0 to 19, so 3 values in 20 pass. Passing calls alternate: one shows
        // an ad, and the next only resets HasBeen.
        if (UnityEngine.Random.Range(0, 20) < 3) // 15%
        {
            if (!this.HasBeen)
            {
                Advertisement.Show(zone);
                this.HasBeen = true;
            }
            else
            {

                this.HasBeen = false;
            }
        }
    }

    /// <summary>
    /// Only temporary items that are active lose both flags; a temporary item that is bought but
    /// inactive keeps isBought. These changes stay in memory, since SavePrefs is not called.
    /// </summary>
    public void ResetTemporaryItems()
    {
        for (int i = 0; i < shopManager.items.Length; i++)
        {
            if (!shopManager.items[i].isPermanent && shopManager.items[i].isActive)
            {
                shopManager.items[i].isActive = false;
                shopManager.items[i].isBought = false;
            }
        }
    }

    public void Death()
    {
        // Global.score is added to the coins first and is not reset here, so it still holds this
        // run's result for the high-score check and the labels.
        PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + Global.score);
        ResetTemporaryItems();
        for (int i = 0; i < DisableOnDeath.Length; i++)
            DisableOnDeath[i].SetActive(false);

        Global.isPlaying = false;

        GameOverPanel.SetActive(true);

        if (PlayerPrefs.GetInt("highScore") < Global.score)
            PlayerPrefs.SetInt("highScore", Global.score);

        PlayerPrefs.Save();

        for (int i = 0; i < Global.blocks.Count; i++)
        {
            if (Global.blocks[i])
                Destroy(Global.blocks[i].gameObject);
        }

        Global.speedY = 4;

        // StopCoroutine with a string only stops coroutines started by the string overload, which
        // is why the Finish contact starts gamePlan by name.
        evs.StopCoroutine("gamePlan");

        // Zeroing the bullets makes a running DoPowerUp_asteroids stop after its current wait.
        // When it stops, it sets speedY back to the value it saved at its start.
        bulletAmount = 0;

        DoPowerUp_smallObstacles();

        UpdateScore();
    }

    void DoPowerUp_smallObstacles()
    {
        flasher.Play("Flash");

        for (int i = 0; i < Global.blocks.Count; i++)
        {
            if (Global.blocks[i])
            {
                // Each block is scaled on its own by 0.3 to 1.4, and repeated pickups compound:
                // two rolls of 0.5 leave a block at a quarter of its size.
                float rnd = UnityEngine.Random.Range(0.3f, 1.4f);
                Global.blocks[i].localScale *= rnd;
            }
        }

        
    }

    IEnumerator DoPowerUp_asteroids()
    {
        isFiring = true;
        oldSpeed = Global.speedY;
        // Scrolling drops to speed 1 while firing, and one shot goes out every 0.2 s until
        // bulletAmount reaches 0.
        Global.speedY = 1f;

        while (bulletAmount > 0)
        {
            flasher.Play("BulletFlash");
            // Each bullet is destroyed 4 seconds after it spawns.
            Destroy(Instantiate(bullet, transform.position, Quaternion.identity), 4);
            yield return new WaitForSeconds(0.2f);
            bulletAmount--;
        }


        Global.speedY = oldSpeed;
        isFiring = false;
    }

    IEnumerator DoPowerUp_magnet()
    {
        flasher.Play("Flash");

        magnetParticles.Play();
        magnetArea.SetActive(true);

        // The area stays on for 4 seconds. A second pickup starts another coroutine, and whichever
        // coroutine ends first switches the area off.
        yield return new WaitForSeconds(4);

        magnetArea.SetActive(false);
        magnetParticles.Stop();

    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("FinishWhite"))
        {
            Global.IncreaseScore();

            // Each white block adds 0.1 while the speed is below 12 and 0.02 after that, so it
            // takes 80 blocks to climb from 4 to 12.
            if (Global.speedY < 12)
                Global.speedY += 0.1f;
            else
                Global.speedY += 0.02f;
        }
        else if (col.CompareTag("FinishBlack"))
        {
            // The slowdown applies even when isUntouchable is set.
            Global.speedY -= 0.3f;
            if (!isUntouchable)
                Death();
        }
        else if (col.CompareTag("pu_smallobstacles"))        
        {
            Global.speedY -= 0.3f;
            DoPowerUp_smallObstacles();
        }
        else if (col.CompareTag("pu_asteroids"))
        {

            Global.speedY -= 0.3f;            

            // A pickup during firing adds 10 shots to the running coroutine instead of starting a
            // second one.
            if (isFiring)
            {                
                bulletAmount += 10;
            }
            else
            {
                bulletAmount = 10;
                StartCoroutine(DoPowerUp_asteroids());
            }
        }
        else if (col.CompareTag("pu_magnet"))
        {
            StartCoroutine("DoPowerUp_magnet");
            Global.speedY += 0.3f;
        }
        else if (col.CompareTag("Finish"))
        {
            // Started with the string overload so that Death can stop it by name.
            evs.StartCoroutine("gamePlan");
        }

        // Every object touched, except bullets and the magnet area, is queued for shrinking and
        // retagged Neutral, so none of the tag checks above match it again.
        if (!col.CompareTag("pu_bullet"))
        {
            if (!col.CompareTag("magnetArea"))
            {
                Global.boxesToKill.Add(col.gameObject.transform);
                col.gameObject.tag = "Neutral";
            }
        }
    }

    private void Update()
    {

        if (Global.isPlaying)
        {
            // KILL BOXES
            for (int i = 0; i < Global.boxesToKill.Count; i++)
            {
                if (Global.boxesToKill[i] != null)
                {
                    // At 60 fps, 5*deltaTime is about 0.08, so each frame removes roughly 8% of
                    // the remaining scale. Entries are never taken off the list.
                    Global.boxesToKill[i].localScale = Vector3.Lerp(Global.boxesToKill[i].localScale, Vector3.zero, Time.deltaTime * 5f);
                }
            }


            // INPUT
            if (Input.GetMouseButton(0))
            {
                inPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Lerp clamps t to 1, so at 60 fps the player covers about three quarters of the
                // gap per frame (45/60), and below 45 fps it snaps straight to the touch point.
                transform.position = Vector2.Lerp(transform.position, inPos, Time.deltaTime * 45);
            }
            else
            {
                // With no touch, the player rises at speedY, the same rate as the camera.
                transform.position = new Vector2(transform.position.x, transform.position.y + Global.speedY * Time.deltaTime);
            }

            // MOVE CAMERA

            cam.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y + Time.deltaTime * Global.speedY,
                cam.transform.position.z);



            // MAGNET

            for (int i = Global.magnetized.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards so that RemoveAt does not skip the next entry; entries
                // whose object has been destroyed are dropped.
                if (Global.magnetized[i])
                {
                    // The pull strength grows with speedY.
                    Global.magnetized[i].position = Vector3.Lerp(Global.magnetized[i].position, transform.position, Time.deltaTime * Global.speedY);

                    // Within 0.08 units, the block is destroyed and removed from both lists.
                    if (Vector2.Distance(Global.magnetized[i].position, transform.position) < 0.08f)
                    {
                        if (Global.blocks.Contains(Global.magnetized[i]))
                        {
                            Destroy(Global.blocks[Global.blocks.IndexOf(Global.magnetized[i])].gameObject);
                            Global.blocks.RemoveAt(Global.blocks.IndexOf(Global.magnetized[i]));
                        }
                        Global.magnetized.RemoveAt(i);
                    }
                }
                else
                    Global.magnetized.RemoveAt(i);
            }
        }
    }
}
