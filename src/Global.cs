/*
 * Static state shared by the gameplay scripts: the play flag, score, scroll speed, lists of
 * spawned objects, and references that PlayerController and Events register in their Start
 * methods. It also holds small helpers: animator fades that toggle a CanvasGroup's input, a screen
 * flash, score increments and an int array append. PlayerPrefs2 stores bools in PlayerPrefs as 0/1
 * ints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Global
{
    public static bool isPlaying = false;

    public static int score = 0;

    /// <summary>
    /// Holds every spawned block and power-up. Death destroys the entries that are still alive but
    /// leaves them in the list, so some entries may be destroyed objects.
    /// </summary>
    public static List<Transform> blocks = new List<Transform>();

    /// <summary>
    /// Colliders the player has touched; PlayerController shrinks each one towards zero scale every
    /// frame while playing.
    /// </summary>
    public static List<Transform> boxesToKill = new List<Transform>();

    public static PlayerController playerController;

    public static float spawnY = 0;
    /// <summary>
    /// Upward scroll rate of the player and camera, in units per second. Events.gamePlan also
    /// divides its spawn interval by it, and Death resets it to 4.
    /// </summary>
    public static float speedY = 4;

    public static float bulletSpeed = 14;

    public static ShopManager shopManager;

    #region Animation

    /// <summary>
    /// When a CanvasGroup is passed, it is also made interactive and raycast-blocking so the shown
    /// panel accepts input. FadeOut undoes both.
    /// </summary>
    public static void FadeIn(this Animator fadeIn, CanvasGroup cg = null)
    {
        fadeIn.Play("FadeIn");

        if (cg)
        {
            cg.interactable = true;
            cg.blocksRaycasts = true;
        }
    }
    public static void FadeOut(this Animator fadeOut, CanvasGroup cg = null)
    {
        fadeOut.Play("FadeOut");

        if (cg)
        {
            cg.interactable = false;
            cg.blocksRaycasts = false;
        }
    }

    #endregion

    public static Animator flasher;

    public static void Flash()
    {
        flasher.Play("Flash");
    }

    public static void IncreaseScore()
    {
        // While shop item 0 is active, each point counts double: one extra point plus the normal
        // one.
        if (shopManager.items[0].isActive)
        {
            score++;
        }
        score++;

        playerController.UpdateScore();
    }

    public static GameObject player;

    public static PlayerController pController;

    public static List<Transform> magnetized = new List<Transform>();

    public static GameObject pu_smallObs, pu_asteroids, pu_magnet;
    /// <summary>
    /// Array.Resize replaces only the local reference, so callers must use the returned array. For
    /// example, {1,2}.Add(3) returns {1,2,3}.
    /// </summary>
    public static int[] Add(this int[] array, int num)
    {
        System.Array.Resize(ref array, array.Length + 1);
        array[array.Length - 1] = num;
        return array;
    }

    public static GameObject whiteBlock, blackBlock;
}


public class PlayerPrefs2
{
    public static void SetBool(string key, bool state)
    {
        PlayerPrefs.SetInt(key, state ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        // A missing key reads as 0, so an unset flag is false; any stored value other than 1 is
        // also false.
        int value = PlayerPrefs.GetInt(key);
        if (value == 1)
            return true;
        else
            return false;
    }



}
