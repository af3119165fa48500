/*
 * Runs the shop carousel. GoLeft and GoRight wrap currentIndex around items, fading the old item
 * out and the new one in. SelectItem moves the current item through buy, activate and deactivate,
 * saving its flags each time. The select button's label is rebuilt from the current item's flags
 * after each move and whenever the shop opens. TriggerShopButton toggles the window, and its
 * CanvasGroup accepts input only while the window is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject shopWindow;

    Animator shopWindowAnimator;
    CanvasGroup shopWindowCanvasGroup;
    RectTransform shopWindowRect;

    public Text selectText;

    public Item[] items;
    int currentIndex, previousIndex;


    public bool opened = false;

    void Start()
    {
        shopWindowRect = shopWindow.GetComponent<RectTransform>();
        shopWindowAnimator = shopWindow.GetComponent<Animator>();
        shopWindowCanvasGroup = shopWindow.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Each press moves the item one step: unbought to bought (label ACTIVATE), bought to active
    /// (DEACTIVATE), and active to inactive (ACTIVATE). Buying does not activate an item, so a new
    /// item takes two presses before it takes effect. No coins are checked here.
    /// </summary>
    public void SelectItem()
    {
        Item itemToSelect = items[currentIndex];

        if (!itemToSelect.isBought)
        {
            items[currentIndex].isBought = true;
            items[currentIndex].animator.Play("Flash");
            selectText.text = "ACTIVATE";
        }
        else if (!itemToSelect.isActive && itemToSelect.isBought)
        {
            items[currentIndex].isActive = true;
            items[currentIndex].animator.Play("Flash");
            selectText.text = "DEACTIVATE";
        }
        else if (itemToSelect.isActive && itemToSelect.isBought)
        {
            items[currentIndex].isActive = false;
            items[currentIndex].animator.Play("Flash");
            selectText.text = "ACTIVATE";
        }


        items[currentIndex].SavePrefs();
    }

    public void GoLeft()
    {
        previousIndex = currentIndex;

        // Wraps around: with 4 items, moving left from index 0 lands on 3.
        --currentIndex;
        if (currentIndex < 0)
            currentIndex = items.Length - 1;

        Global.FadeOut(items[previousIndex].animator);
        Global.FadeIn(items[currentIndex].animator);

        GetAvailabilityOfItem();
    }

    public void GoRight()
    {
        previousIndex = currentIndex;

        ++currentIndex;
        // With 4 items, moving right from index 3 lands on 0.
        if (currentIndex > items.Length - 1)
            currentIndex = 0;


        Global.FadeOut(items[previousIndex].animator);
        Global.FadeIn(items[currentIndex].animator);

        GetAvailabilityOfItem();
    }

    void GetAvailabilityOfItem()
    {

        // The three checks run in order and do not exclude each other, so the last match sets the
        // label. An item that is active but not bought therefore shows BUY.
        if (items[currentIndex].isActive && items[currentIndex].isBought)
        {
            selectText.text = "DEACTIVATE";
        }
        if (items[currentIndex].isBought && !items[currentIndex].isActive)
        {
            selectText.text = "ACTIVATE";
        }
        if (!items[currentIndex].isBought)
        {
            selectText.text = "BUY";
        }
    }

    float halfHeight = Screen.height / 2;

    void Update()
    {

    }

    public void TriggerShopButton()
    {
        if (opened)
        {
            CloseShop();
        }
        else
        {
            OpenShop();
        }
    }

    void OpenShop()
    {
        opened = true;
        // The label is refreshed so it matches whichever item is showing when the window opens.
        Global.FadeIn(shopWindowAnimator, shopWindowCanvasGroup);

        GetAvailabilityOfItem();
    }

    void CloseShop()
    {
        opened = false;
        Global.FadeOut(shopWindowAnimator, shopWindowCanvasGroup);
    }
}
