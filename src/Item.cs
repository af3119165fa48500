/*
 * A shop entry whose bought and active flags persist in PlayerPrefs under keys built from the
 * GameObject's name. Two items with the same name therefore share saved state.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public Animator animator;
    public CanvasGroup canvasGroup;

    public string itemName;

    public bool isBought, isActive, isPermanent;    // perm

    private void Start()
    {
        animator = GetComponent<Animator>();
        canvasGroup = GetComponent<CanvasGroup>();

        itemName = this.name;

        // Saved flags can only switch a field to true here; they never clear it.
        if (PlayerPrefs2.GetBool(itemName + "isBought"))
            isBought = true;
        if (PlayerPrefs2.GetBool(itemName + "isActive"))
            isActive = true;
    }

    /// <summary>
    /// Writes both flags and flushes PlayerPrefs right away. ShopManager calls this after every
    /// selection.
    /// </summary>
    public void SavePrefs()
    {
        PlayerPrefs2.SetBool(itemName + "isBought", isBought);
        PlayerPrefs2.SetBool(itemName + "isActive", isActive);
        PlayerPrefs.Save();
    }

}
