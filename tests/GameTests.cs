/*
 * Drives the player's scene through xUnit. Each test's constructor calls Load, which restores
 * Global's static fields, resets the engine, seeds Random with 7 and rebuilds the scene, so tests
 * share nothing except saved values a test chooses to keep. Tests then play commands through
 * Scene.Command as the player reads them, drop prefab copies into the player's path with Place,
 * and check Global, component fields and PlayerPrefs. Output captures the console for commands
 * whose only visible effect is a printed line. Parallel runs are turned off because the engine,
 * Global, Input and PlayerPrefs are static and shared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the player's scene and drives it with the player's own commands.</summary>
public class GameTests
{
    /// <summary>Global's static fields as they are before any play; their lists start empty.</summary>
    static readonly Dictionary<FieldInfo, object> initial = typeof(Global).GetFields().ToDictionary(f => f, f => f.GetValue(null));

    /// <summary>
    /// xUnit creates a new instance for each test, so every test begins with a freshly loaded
    /// scene.
    /// </summary>
    public GameTests() => Load();

    /// <summary>A new play: Unity resets static fields on every play.</summary>
    static void Load(bool keepSaved = false)
    {
        // Without keepSaved, the saved values are cleared in memory, so each test plays a first
        // run; keeping them plays like a restart of the app.
        if (!keepSaved)
            PlayerPrefs.DeleteAll();
        foreach (var (field, value) in initial)
            field.SetValue(null, value is IList ? Activator.CreateInstance(field.FieldType) : value);
        Engine.Reset();
        // A fixed seed makes Random's draws repeat from run to run.
        UnityEngine.Random.InitState(7);
        Scene.Build();
    }

    static void Play(params string[] commands)
    {
        foreach (var command in commands)
            Scene.Command(command);
    }

    static string Output(params string[] commands)
    {
        // Console output is captured only while these commands play, then the previous writer is
        // put back.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        Play(commands);
        Console.SetOut(console);
        return output.ToString();
    }

    static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));
    static PlayerController Player => Global.playerController;
    static CanvasController Canvas => Find<CanvasController>();
    static Vector3 PlayerAt => Player.transform.position;

    /// <summary>Puts a copy of the prefab in the player's path, as a spawn would.</summary>
    static Transform Place(GameObject prefab, float dx = 0, float dy = 0.5f)
    {
        // With the default dy of 0.5, two unit boxes at scale 1 overlap under Engine's test, since
        // 0.5 × 2 < 1 + 1.
        var block = Object.Instantiate(prefab, PlayerAt + new Vector3(dx, dy), Quaternion.identity).transform;
        Global.blocks.Add(block);
        return block;
    }

    /// <summary>
    /// Counts live copies only: Instantiate names them with "(Clone)", so the tutorial blocks are
    /// left out, and destroyed ones fail the bool check; blocks placed by a test count too.
    /// </summary>
    static int Spawned => Global.blocks.Count(b => b && b.name.EndsWith("(Clone)"));

    [Fact]
    public void StartGamePlaysTheTutorialOnTheFirstRunAndSpawnsAtOnceLater()
    {
        // A stale score of 3 shows that starting resets it to 0.
        Global.score = 3;
        Play("click CanvasController.StartGame");
        Assert.Equal(0, Global.score);
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
        Assert.Equal("0", Canvas.inGameScore.text);
        Assert.Equal("Flash", Global.flasher.state);
        Assert.All(Canvas.menuGO, go => Assert.False(go.activeSelf));
        Assert.All(Canvas.gameGO, go => Assert.True(go.activeSelf));
        // On a first run, with tutorialDone unset, player and camera start at y -70, below the
        // tutorial blocks at -60 to -20, and nothing spawns for a second.
        Assert.Equal(-70, PlayerAt.y);
        Assert.Equal(-70, Camera.main.transform.position.y);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialDone"));
        Play("wait 1");
        Assert.Equal(0, Spawned);

        // keepSaved keeps tutorialDone at 1, so this start expects the player near the top and
        // spawning within half a second.
        Load(keepSaved: true);
        Play("click CanvasController.StartGame", "wait 0.5");
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
        Assert.True(PlayerAt.y > -10);
        Assert.True(Spawned > 0);
    }

    [Fact]
    public void ThePlayerClimbsAndATouchPullsIt()
    {
        Play("click CanvasController.StartGame", "wait 1");
        // From y -70, one second of climbing reaches about -66, four units a second, the same 4
        // the game-over test expects speedY to return to.
        Assert.Equal(-66, PlayerAt.y, 1);
        Assert.Equal(-66, Camera.main.transform.position.y, 1);
        // The touch is at the right edge, half way up: with the camera at x 0, ScreenToWorldPoint
        // gives x = (2 × 1080 / 1080 − 1) × 5 × 1080 / 1920 = 2.8125, the 2.81 expected.
        Play("touch 1080 960", "wait 0.5", "release");
        Assert.Equal(2.81f, PlayerAt.x, 1);
        Assert.InRange(Camera.main.transform.position.y - PlayerAt.y, 0, 0.2f);
    }

    [Fact]
    public void TheFinishTriggerStartsTheSpawning()
    {
        Play("click CanvasController.StartGame");
        // The Finish trigger is moved just above the player, so the climb meets it during the
        // wait.
        GameObject.FindGameObjectsWithTag("Finish")[0].transform.position = PlayerAt + new Vector3(0, 1);
        Play("wait 0.5");
        Assert.True(Spawned > 0);
        // Death stops this spawning, so a quick replay runs one plan, not two.
        Place(Global.blackBlock, 0, 0);
        Play("wait 0.02", "click CanvasController.Replay", "wait 1.5");
        Assert.InRange(Spawned, 1, 10); // one plan spawns about 7 in that time, two about 14
    }

    [Fact]
    public void BlocksAndPowerUpsSpawnAboveThePlayerWhilePlaying()
    {
        // tutorialDone is preset so this start skips the tutorial and spawning begins with the
        // game.
        PlayerPrefs.SetInt("tutorialDone", 1);
        Play("click CanvasController.StartGame");
        float startY = PlayerAt.y;
        Play("wait 1");
        // Skip(5) passes over the five tutorial blocks at the head of Global.blocks.
        var spawned = Global.blocks.Skip(5).ToList();
        Assert.True(spawned.Count > 5);
        // Each spawn lies at least 10 above the start and at most 20 above where the player now
        // is.
        Assert.All(spawned, b => Assert.InRange(b.position.y, startY + 10, PlayerAt.y + 20));
        Assert.Contains(spawned, b => b.CompareTag("FinishBlack"));
        Assert.Contains(spawned, b => b.CompareTag("FinishWhite"));
        // A count that stays the same over a further second means GoBack stopped the spawning.
        Play("click CanvasController.GoBack");
        int count = Global.blocks.Count;
        Play("wait 1");
        Assert.Equal(count, Global.blocks.Count);
    }

    [Fact]
    public void AWhiteBlockScoresSpeedsUpAndShrinksAway()
    {
        Play("click CanvasController.StartGame");
        var block = Place(Global.whiteBlock);
        Play("wait 0.1");
        Assert.Equal(1, Global.score);
        // One white block from the start speed of 4 gives score 1 and speed 4.1; the coin and
        // high-score labels stay at "0" until the game ends.
        Assert.Equal(4.1f, Global.speedY, 3);
        Assert.All(Player.scoreTxt, t => Assert.Equal("1", t.text));
        Assert.Equal("0", Player.currencies[0].text);
        Assert.Equal("0", Player.highScoreTxt[0].text);
        Play("wait 1");
        // Within a second the collected block has shrunk below 0.05 of its width.
        Assert.True(block.localScale.x < 0.05f);
    }

    /// <summary>
    /// With the double-score item active a block scores 2 and still adds 0.1 to speed 4; from speed
    /// 12 the step is 0.02, so 12 becomes 12.02.
    /// </summary>
    [Theory]
    [InlineData(true, 4f, 2, 4.1f)]
    [InlineData(false, 12f, 1, 12.02f)]
    public void AWhiteBlockCountsDoubleWithTheItemAndSpeedsUpLessFrom12(bool doubleScore, float speed, int score, float newSpeed)
    {
        Play("click CanvasController.StartGame");
        Global.shopManager.items[0].isActive = doubleScore;
        Global.speedY = speed;
        Place(Global.whiteBlock);
        Play("wait 0.05");
        Assert.Equal(score, Global.score);
        Assert.Equal(newSpeed, Global.speedY, 3);
    }

    [Fact]
    public void ABlackBlockEndsTheGame()
    {
        Play("click CanvasController.StartGame");
        Place(Global.whiteBlock);
        Play("wait 0.1");
        var item = Global.shopManager.items[0];
        // The non-permanent item is marked bought and active before the fatal block, so the
        // asserts below see death clear both flags.
        item.isBought = item.isActive = true;
        Place(Global.blackBlock);
        Play("wait 0.1");
        Assert.False(Global.isPlaying);
        // Death is expected to save the one white block as a coin and as the high score, destroy
        // every block and reset speed to 4.
        Assert.Equal(1, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("highScore"));
        Assert.False(item.isBought || item.isActive);
        Assert.False(Canvas.inGameScore.gameObject.activeSelf);
        Assert.True(Canvas.gameOverScreen.activeSelf);
        Assert.All(Global.blocks, b => Assert.True(b == null));
        Assert.Equal(4, Global.speedY);
        Assert.Equal("1", Player.highScoreTxt[0].text);
    }

    [Fact]
    public void AnUntouchablePlayerSurvivesABlackBlock()
    {
        Play("click CanvasController.StartGame");
        // Untouchable, the player survives the black block, whose hit instead takes 0.3 off speed
        // 4.
        Player.isUntouchable = true;
        Place(Global.blackBlock);
        Play("wait 0.1");
        Assert.True(Global.isPlaying);
        Assert.Equal(3.7f, Global.speedY, 3);
    }

    [Fact]
    public void SmallObstaclesSlowDownFlashAndRescaleTheBlocks()
    {
        Play("click CanvasController.StartGame");
        // The flasher state is cleared first so the assertion sees a new Flash.
        Global.flasher.state = null;
        Place(Global.pu_smallObs);
        Play("wait 0.05");
        Assert.Equal(3.7f, Global.speedY, 3);
        Assert.Equal("Flash", Global.flasher.state);
        var tutorial = Global.blocks.Take(5).ToList();
        // The five tutorial blocks get widths from 0.3 to 1.4, at least one of them away from 1.
        Assert.All(tutorial, b => Assert.InRange(b.localScale.x, 0.3f, 1.4f));
        Assert.Contains(tutorial, b => b.localScale.x != 1);
    }

    [Fact]
    public void AsteroidsFireBulletsThatShrinkBlackBlocks()
    {
        Play("click CanvasController.StartGame");
        // The black block sits 6 above the player, beyond reach at first, so only the bullets can
        // change it.
        var black = Place(Global.blackBlock, 0, 6);
        Place(Global.pu_asteroids);
        Play("wait 0.05");
        // Asteroids drop speed to 1 while firing; two seconds later it is expected back at 3.7.
        Assert.Equal(1, Global.speedY);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("pu_bullet"));
        Play("wait 0.5");
        // A block hit by a bullet is retagged Neutral and listed in boxesToKill rather than ending
        // the game.
        Assert.Equal("Neutral", black.tag);
        Assert.Contains(black, Global.boxesToKill);
        Play("wait 1.5");
        Assert.Equal(9, GameObject.FindGameObjectsWithTag("pu_bullet").Length); // ten fired, one spent
        Assert.Equal(3.7f, Global.speedY, 3);
        // Four more seconds later every bullet is gone and the game still runs.
        Play("wait 4");
        Assert.Empty(GameObject.FindGameObjectsWithTag("pu_bullet"));
        Assert.True(Global.isPlaying);
    }

    [Fact]
    public void AsteroidsWhileFiringAddTenBullets()
    {
        Play("click CanvasController.StartGame");
        Place(Global.pu_asteroids);
        Play("wait 0.05");
        Place(Global.pu_asteroids);
        Play("wait 0.05");
        // A second pickup during firing adds ten to the ten still left, giving 20.
        Assert.Equal(20, Player.bulletAmount);
    }

    [Fact]
    public void TheMagnetPullsInWhiteBlocksForFourSeconds()
    {
        Play("click CanvasController.StartGame");
        Place(Global.pu_magnet);
        // Both white blocks sit 2 above the player, one straight ahead and one 2 to the side; the
        // magnet is expected to add 0.3 speed and collect both within a second.
        var aside = Place(Global.whiteBlock, 2, 2);
        var ahead = Place(Global.whiteBlock, 0, 2);
        Play("wait 0.05");
        Assert.Equal(4.3f, Global.speedY, 3);
        Assert.True(Player.magnetParticles.isPlaying);
        Assert.True(Player.magnetArea.activeSelf);
        Play("wait 1");
        Assert.Equal(2, Global.score);
        Assert.True(ahead == null);
        // The collected block must also leave Global.blocks, not only be destroyed.
        Assert.DoesNotContain(ahead, Global.blocks);
        // After 4.55 seconds in all, the magnet area and its particles are expected off again.
        Play("wait 3.5");
        Assert.False(Player.magnetArea.activeSelf);
        Assert.False(Player.magnetParticles.isPlaying);
    }

    [Fact]
    public void BlocksThatFallBelowThePlayerAreDestroyed()
    {
        Play("click CanvasController.StartGame");
        // Six below the player, both blocks are expected gone within a second.
        var black = Place(Global.blackBlock, 0, -6);
        var powerUp = Place(Global.pu_asteroids, 1, -6);
        Play("wait 1");
        Assert.True(black == null && powerUp == null);
    }

    [Fact]
    public void ReplayStartsAgainAfterGameOver()
    {
        Play("click CanvasController.StartGame");
        Place(Global.whiteBlock);
        // The white block is reached first; the black one, 3 above, ends the game within the
        // second.
        Place(Global.blackBlock, 0, 3);
        Play("wait 1", "click CanvasController.Replay");
        Assert.True(Global.isPlaying);
        Assert.Equal(0, Global.score);
        Assert.Equal("0", Canvas.inGameScore.text);
        // The coin from before death stays on the menu label while the score starts again from 0.
        Assert.Equal("1", Canvas.coinTxt.text);
        Assert.Equal(Camera.main.transform.position.y, PlayerAt.y);
        Play("wait 0.5");
        Assert.True(Spawned > 0);
    }

    [Theory]
    [InlineData(19, false)]
    [InlineData(20, true)]
    public void ReviveCosts20Coins(int coins, bool revived)
    {
        Play("click CanvasController.StartGame");
        Place(Global.blackBlock);
        Play("wait 0.1");
        // Coins are set after death, so the revive reads exactly this value: 19 is refused and 20
        // is spent down to 0.
        PlayerPrefs.SetInt("coins", coins);
        var at = PlayerAt;
        Play("click CanvasController.Revive");
        Assert.Equal(revived, Global.isPlaying);
        Assert.Equal(revived ? 0 : 19, PlayerPrefs.GetInt("coins"));
        Assert.Equal(revived, Canvas.inGameScore.gameObject.activeSelf);
        // A revive leaves the player where it died.
        Assert.Equal(at, PlayerAt);
    }

    [Fact]
    public void GoBackShowsTheMenu()
    {
        Play("click CanvasController.StartGame");
        Place(Global.blackBlock);
        Play("wait 0.1", "click CanvasController.GoBack");
        Assert.False(Global.isPlaying);
        Assert.False(Canvas.gameOverScreen.activeSelf);
        Assert.All(Canvas.menuGO, go => Assert.True(go.activeSelf));
        Assert.All(Canvas.gameGO, go => Assert.False(go.activeSelf));
    }

    [Fact]
    public void TheShopBuysActivatesAndDeactivates()
    {
        var shop = Global.shopManager;
        var window = shop.shopWindow;
        // TriggerShopButton is expected to fade the window in and make it interactable, and a
        // second press to reverse both.
        Play("click ShopManager.TriggerShopButton");
        Assert.Equal("FadeIn", window.GetComponent<Animator>().state);
        Assert.True(window.GetComponent<CanvasGroup>().interactable);
        Assert.Equal("BUY", shop.selectText.text);
        // SelectItem on item 0 steps from BUY to ACTIVATE once bought, to DEACTIVATE once active,
        // then back to ACTIVATE once inactive.
        Play("click ShopManager.SelectItem");
        Assert.Equal("ACTIVATE", shop.selectText.text);
        Assert.True(shop.items[0].isBought);
        Play("click ShopManager.SelectItem");
        Assert.Equal("DEACTIVATE", shop.selectText.text);
        Assert.True(shop.items[0].isActive);
        Play("click ShopManager.SelectItem");
        Assert.Equal("ACTIVATE", shop.selectText.text);
        Assert.False(shop.items[0].isActive);
        Play("click ShopManager.TriggerShopButton");
        Assert.Equal("FadeOut", window.GetComponent<Animator>().state);
        Assert.False(window.GetComponent<CanvasGroup>().interactable);
    }

    [Fact]
    public void TheShopWrapsAroundBothWays()
    {
        var items = Global.shopManager.items;
        // After buying item 0, GoLeft wraps from the first item to the last, which shows BUY as
        // unbought; GoRight then wraps back to item 0, which shows ACTIVATE.
        Play("click ShopManager.SelectItem", "click ShopManager.GoLeft");
        Assert.Equal("FadeIn", items[1].animator.state);
        Assert.Equal("BUY", Global.shopManager.selectText.text);
        Play("click ShopManager.GoRight");
        Assert.Equal("FadeIn", items[0].animator.state);
        Assert.Equal("FadeOut", items[1].animator.state);
        Assert.Equal("ACTIVATE", Global.shopManager.selectText.text);
    }

    [Fact]
    public void ShopItemsAreSavedAndLoadedAtTheNextStart()
    {
        // Buying and activating, then a reload that keeps saved values, should restore both flags
        // for item 0 only.
        Play("click ShopManager.SelectItem", "click ShopManager.SelectItem");
        Load(keepSaved: true);
        Assert.True(Global.shopManager.items[0].isBought && Global.shopManager.items[0].isActive);
        Assert.False(Global.shopManager.items[1].isBought);
    }

    [Fact]
    public void TheInfoPanelAndPopUpOpenAndClose()
    {
        Play("click CanvasController.ShowInfo", "click CanvasController.openPopUp");
        Assert.True(Canvas.infoPanel.activeSelf && Canvas.popUp.activeSelf);
        Play("click CanvasController.CloseInfo", "click CanvasController.closePopUp");
        Assert.False(Canvas.infoPanel.activeSelf || Canvas.popUp.activeSelf);
    }

    [Fact]
    public void MusicTogglesOffAndOn()
    {
        var image = Canvas.audioButton.GetComponent<UnityEngine.UI.Image>();
        var music = Camera.main.GetComponent<AudioSource>();
        Play("click CanvasController.ToggleMusic");
        Assert.Equal(0, music.volume);
        Assert.Equal("AudioOff", image.sprite.name);
        Play("click CanvasController.ToggleMusic");
        Assert.Equal(0.5f, music.volume);
        Assert.Equal("AudioOn", image.sprite.name);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        // Output captures the line the stub's OpenURL prints.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", Output("click CanvasController.GoToPlayStore"));
    }

    [Fact]
    public void TheLeaderboardShowsTheSavedHighScore()
    {
        // The saved high score of 12 is expected to reach the stub leaderboard, which prints each
        // board's best.
        PlayerPrefs.SetInt("highScore", 12);
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 12", Output("click CanvasController.ShowLeaderboard"));
    }

    [Fact]
    public void TheAdButtonShowsThatZonesAd()
    {
        Assert.Contains("Advertisement: video", Output("click CanvasController.ShowAd video"));
    }

    [Fact]
    public void ThePlayersAdShowsOnEveryOtherLuckyDraw()
    {
        // Reseeding with 3 replays the same draws twice: counted here as values below 3 out of 0
        // to 19, then met by the 40 clicks, which this test assumes draw once each.
        UnityEngine.Random.InitState(3);
        int lucky = Enumerable.Range(0, 40).Count(i => UnityEngine.Random.Range(0, 20) < 3);
        UnityEngine.Random.InitState(3);
        string output = Output(Enumerable.Repeat("click PlayerController.ShowAd", 40).ToArray());
        Assert.True(lucky > 2);
        // An ad is expected on every other lucky draw, starting with the first, so 5 lucky draws
        // give (5 + 1) / 2 = 3 ads.
        Assert.Equal((lucky + 1) / 2, output.Split("Advertisement: video").Length - 1);
    }

    [Fact]
    public void TheBackgroundFadesToAParsedColour()
    {
        var colours = new[] { "#1B4F72", "#7D3C98", "#117A65", "#B03A2E" }.Select(html =>
        {
            ColorUtility.TryParseHtmlString(html, out Color colour);
            return colour;
        });
        // 4.9 seconds is 294 frames; the background should then be within 0.1, summed over three
        // channels, of one of the four parsed colours.
        Play("wait 4.9");
        var background = Camera.main.backgroundColor;
        Assert.Contains(colours, c => Math.Abs(c.r - background.r) + Math.Abs(c.g - background.g) + Math.Abs(c.b - background.b) < 0.1f);
    }

    [Fact]
    public void MotionHelpersMoveTheirObjects()
    {
        // The player's spawn position has x between -2.5 and 2.5, and not 0.
        Assert.InRange(PlayerAt.x, -2.5f, 2.5f);
        Assert.NotEqual(0, PlayerAt.x);
        var slider = Find<SliderLimiter>().transform;
        slider.localPosition = new Vector3(-2000, 0);
        Play("wait 0.02");
        // In one frame the slider at -2000 is put back at -1316; moved to 0, it ends at -588 once
        // the game starts and half a second passes.
        Assert.Equal(-1316, slider.localPosition.x);
        slider.localPosition = new Vector3(0, 0);
        Play("click CanvasController.StartGame");
        var powerUp = Place(Global.pu_magnet, 0, 5);
        Play("wait 0.5");
        Assert.Equal(-588, slider.localPosition.x);
        // A Rotator at speed 90 turns the copy 45 degrees in 0.5 seconds.
        Assert.Equal(45, powerUp.rotation.eulerAngles.z, 0);
        Assert.Equal(PlayerAt, Player.magnetParticles.transform.position);
        // FlyDemo's z after half a second is expected to be cos 0.5, about 0.88, to one decimal.
        Assert.Equal(Mathf.Cos(0.5f), Find<FlyDemo>().transform.localPosition.z, 1);
    }

    [Fact]
    public void EffectsRaiseTheRenderQueueAndSendACollisionOnEveryEnable()
    {
        Play("click CanvasController.StartGame");
        var settings = Find<EffectSettings>();
        int collisions = 0;
        // Subscribing after StartGame still catches the first collision, because OnEnable and
        // Start run only in the next frame.
        settings.CollisionEnter += (sender, info) => collisions++;
        var renderer = settings.GetComponentInChildren<Renderer>();
        var projector = settings.GetComponentInChildren<Projector>();
        Play("wait 0.05");
        Assert.Equal(1, collisions);
        // The renderer's queue is expected at 3001 once its FixShaderQueue has started, while the
        // projector's stays at 3000 until the effect is enabled again.
        Assert.Equal(3001, renderer.sharedMaterial.renderQueue);
        Assert.Equal(3000, projector.material.renderQueue);
        // Going back to the menu and starting again re-enables the effect, which should lift the
        // projector to 3001 and send a second collision.
        Play("wait 0.1", "click CanvasController.GoBack", "wait 0.05", "click CanvasController.StartGame", "wait 0.05");
        Assert.Equal(3001, projector.material.renderQueue);
        Assert.Equal(2, collisions);
    }
}
