/*
 * Holds the button callbacks that switch between the menuGO and gameGO object sets. StartGame,
 * Replay and Revive set Global.isPlaying and run evs.gamePlan as a coroutine. GoBack clears that
 * flag and brings the menu back. Score is zeroed both in Global.score and in the saved "score"
 * preference. The coin label is reloaded from the saved "coins" count.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
public class CanvasController : MonoBehaviour {

    public Sprite audioOn;
    public Sprite audioOff;
    public GameObject audioButton;
    public GameObject cam;
    public GameObject coin;
    public GameObject gameOverScreen;
    public GameObject popUp;
    public GameObject skin;
    public GameObject player;
    public Text coinTxt;
    public GameObject[] menuGO;
    public GameObject[] gameGO;
    GameObject[] killers;
    GameObject[] coiners;
    public GameObject infoPanel;
    public GameObject tutorialGO;
    public Text inGameScore;

    private bool audioIsOn = true;
    public int incrementalCount = 5;
	
    string leaderboard = "YOUR_LEADERBOARD_ID";

    /// <summary>
    /// StartGame replaces this instance. Revive and Replay run gamePlan on whichever instance is
    /// current.
    /// </summary>
    Events evs = new Events();

	void Start () 
    {
        Social.localUser.Authenticate(ProcessAuthentiation);
	}

    void ProcessAuthentiation( bool success)
    {
    }

    public void ShowInfo()
    {
        infoPanel.SetActive(true);
    }
    public void CloseInfo()
    {
        infoPanel.SetActive(false);
    }
    public void StartGame()
    {
        inGameScore.text = "0";
        Global.flasher.Play("Flash");
        PlayerPrefs.SetInt("score", 0);
        Global.score = 0;
        Global.isPlaying = true;
        // This places the player at the camera, but the first-run branch below moves it again.
        ResetPlayer();
        for (int i = 0; i < menuGO.Length; i++)
        {
            menuGO[i].SetActive(false);
        }
        for (int i = 0; i < gameGO.Length; i++)
        {
            gameGO[i].SetActive(true);
        }

        evs = new Events();
        // On first run no gamePlan coroutine starts. Instead the player is put at y = -70, the
        // camera follows it, and the flag is set so later starts go straight to the plan.
        if (PlayerPrefs.GetInt("tutorialDone") == 1)
        {
            StartCoroutine(evs.gamePlan());
         
        }
        else
        {
            player.transform.position = new Vector3(0, -70, 0);
            cam.transform.position = new Vector3(0, player.transform.position.y, -10);
            PlayerPrefs.SetInt("tutorialDone", 1);
        }

        // Writes the zeroed score and the tutorial flag to storage at once.
        PlayerPrefs.Save();
    }

    public void Revive()
    {
        // A revive costs 20 coins, so with 19 or fewer nothing happens. Score and player position
        // are left as they were, so play resumes where it stopped.
        if (PlayerPrefs.GetInt("coins") >= 20)
        {
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") - 20);
            Global.isPlaying = true;
            for (int i = 0; i < menuGO.Length; i++)
            {
                menuGO[i].SetActive(false);
            }
            for (int i = 0; i < gameGO.Length; i++)
            {
                gameGO[i].SetActive(true);
            }
            StartCoroutine(evs.gamePlan());
        }
    }
    

    public void Replay()
    {
        inGameScore.text = "0";
        Global.flasher.Play("Flash");
        PlayerPrefs.SetInt("score", 0);
        Global.score = 0;
        // Unlike StartGame, this clears temporary items and does not check the tutorial flag.
        Global.playerController.ResetTemporaryItems();
        coinTxt.text = PlayerPrefs.GetInt("coins").ToString();
        Global.isPlaying = true;
        for (int i = 0; i < menuGO.Length; i++)
        {
            menuGO[i].SetActive(false);
        }
        for (int i = 0; i < gameGO.Length; i++)
        {
            gameGO[i].SetActive(true);
        }
        StartCoroutine(evs.gamePlan());
        ResetPlayer();
    }
    
    public void ShowLeaderboard()
    {
        Social.ReportScore(PlayerPrefs.GetInt("highScore"), leaderboard, success => { });
        Social.ShowLeaderboardUI();
    }

    public void GoToPlayStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.drarolix.avoidance");
    }

    public void openPopUp()
    {
        popUp.SetActive(true);
    }
    public void closePopUp()
    {
        popUp.SetActive(false);
    }

    public void ShowAd(string zone = "rewardedVideo")
    {
        Advertisement.Show(zone);
    }


    public void ResetPlayer()
    {
        coinTxt.text = PlayerPrefs.GetInt("coins").ToString();
        // The Vector2 becomes a Vector3 with z = 0, whatever the camera's depth is.
        player.transform.position = new Vector2(cam.transform.position.x, cam.transform.position.y);
    }

    public void GoBack()
    {
        Global.score = 0;
        coinTxt.text = PlayerPrefs.GetInt("coins").ToString();
        Global.isPlaying = false;
        ResetPlayer();
        // Of these callbacks, only this one hides the game over screen.
        gameOverScreen.SetActive(false);
        for (int i = 0; i < menuGO.Length; i++)
        {
            menuGO[i].SetActive(true);
        }
        for (int i = 0; i < gameGO.Length; i++)
        {
            gameGO[i].SetActive(false);
        }
    }

    public void ToggleMusic()
    {
        if (audioIsOn)
        {
            audioIsOn = false;
            audioButton.GetComponent<Image>().sprite = audioOff;
            // Volume 0 mutes the music without stopping it. Turning it back on always sets 0.5,
            // not the earlier level.
            cam.GetComponent<AudioSource>().volume = 0;
        }
        else
        {

            audioIsOn = true;
            audioButton.GetComponent<Image>().sprite = audioOn;
            cam.GetComponent<AudioSource>().volume = 0.5f;
        }
    }

    

}
