/*
 * This holds up to maxItemCount CollectibleItems, one of which may be currentItem, and shows them
 * in on-screen slots along with money and usage hints. Update maps the ChangeItem button to
 * cycling, keys 1 to 9 to slots and 0 to empty hands. Every switch goes through
 * activateItem(CollectibleItem), which deactivates the other items, shows hints, activates the
 * chosen item and refreshes the slots, which raises inventoryChange. Money updates start two
 * coroutines, a scale pulse and a fading popup with the difference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PlayerInventory : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it is null until this component's Start has run.
    /// </summary>
    public static PlayerInventory instance;
    public int maxItemCount = 3;
    [HideInInspector] public CollectibleItem currentItem;
    [HideInInspector] public List<CollectibleItem> items;

    public Text moneyDisplay;
    public Text moneyChange;
    private int money;
    public int initialMoney;

    public Text hints;
    public AudioSource fail;
    public Transform inventorySpace;
    [FormerlySerializedAs("itemBackground")] public GameObject inventorySlot;
    private List<GameObject> inventorySlots = new List<GameObject>();
    Color active = new Color(1, 1, 1, 0.9f);
    Color inactive = new Color(1, 1, 1, 0.3f);
    /// <summary>
    /// Slot scales for inactive and active items.
    /// </summary>
    private float minItemSize = 0.35f, maxItemSize = 0.55f;
    
    public UnityEvent inventoryChange;

    void Start()
    {
        instance = this;
        createInventorySlots();
        setMoney(initialMoney, false);
        hints.transform.parent.gameObject.SetActive(false);
    }

    private void createInventorySlots()
    {
        for (int i = 0; i < maxItemCount; i++)
        {
            GameObject slot = Instantiate(inventorySlot, inventorySpace);
            inventorySlots.Add(slot);
            // Each slot sits 40 units above the previous one. Child 0 holds the icon image and
            // child 1 the number label.
            slot.transform.localPosition += 40 * i * Vector3.up;
            slot.GetComponent<Image>().color = inactive;
            slot.transform.localScale = Vector3.one * minItemSize;
            slot.transform.GetChild(1).GetComponent<Text>().text = "" + (i + 1);
        }
    }

    void Update()
    {
        if (Input.GetButtonDown("ChangeItem") && items.Count > 0)
        {
            // Cycling wraps here (clamp false). With three items and index 0 current, upwards
            // gives index 2.
            switchToNextItem(true, false);
        }

        for (int i = 0; i < items.Count; i++)
        {
            // Only keys 1 to 9 are read, even if maxItemCount is higher.
            if (i > 8) break;
            if (Input.GetKeyDown("" + (i + 1)) && items.Count > i)
            {
                activateItem(i);
            }
        }

        if (Input.GetKeyDown("0"))
        {
            // Without excludeCurrent this clears currentItem, leaving the hands empty.
            deactivateItems();
            updateInventoryUI();
        }
    }

    private void switchToNextItem(bool upwards, bool clamp = true)
    {
        if (items.Count == 0) return;
        // With empty hands, cycling starts from index 0, so the first press of ChangeItem lands on
        // the last item.
        if (currentItem == null)
        {
            currentItem = items[0];
        }

        var currentIndex = items.IndexOf(currentItem);
        var nextIndex = currentIndex + (upwards ? -1 : 1);
        if (clamp)
        {
            // Clamped mode stops at the ends: index 0 moving upwards stays at 0.
            nextIndex = Mathf.Clamp(nextIndex, 0, items.Count - 1);
        }
        else
        {
            if (nextIndex == -1)
            {
                nextIndex += items.Count;
            }

            // Wrapping past the end: index 2 of 3 moving down becomes 3 % 3 = 0.
            nextIndex %= items.Count;
        }

        activateItem(nextIndex);
    }

    public int getMoney()
    {
        return money;
    }

    public void setMoney(int amount, bool animate = true)
    {
        // Cancels the animations of a previous change so only the newest one runs.
        StopAllCoroutines();
        if (animate)
        {
            StartCoroutine(coinAnimation());
            // Gets the old value before money is overwritten, so a change from 50 to 35 shows
            // "-15".
            StartCoroutine(showMoneyChange(money, amount));
        }

        money = amount;
        moneyDisplay.text = "" + money;
    }

    private IEnumerator showMoneyChange(int oldMoney, int newMoney)
    {
        int change = newMoney - oldMoney;
        // A fade stopped by setMoney leaves its alpha behind, so the popup is made fully visible
        // again first.
        moneyChange.color = new Color(moneyChange.color.r, moneyChange.color.g, moneyChange.color.b, 1);
        // A zero change is shown as "+0".
        moneyChange.text = (change >= 0 ? "+" : "") + change;
        moneyChange.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        
        Stopwatch stopwatch = Stopwatch.StartNew();  //creates and start the instance of Stopwatch
        float fadeOutDuration = 0.5f;
        Color fadeTxtColor = moneyChange.color;
        // Stopwatch measures real time, so the fade ignores Time.timeScale, while the one-second
        // wait before it uses scaled time.
        while (stopwatch.Elapsed.TotalSeconds < fadeOutDuration)
        {
            fadeTxtColor.a = Mathf.Lerp(1, 0 , (float)stopwatch.Elapsed.TotalSeconds / fadeOutDuration);
            moneyChange.color = fadeTxtColor;
            yield return null;
        }

        moneyChange.gameObject.SetActive(false);
        fadeTxtColor.a = 1;
        moneyChange.color = fadeTxtColor;
    }

    private IEnumerator coinAnimation()
    {
        
        Stopwatch stopwatch = Stopwatch.StartNew();  //creates and start the instance of Stopwatch
        float duration = 0.2f;
        float maxSize = 1.2f;
        // The counter grows to 1.2 times its size over 0.2 seconds, then shrinks back over another
        // 0.2 seconds.
        while (stopwatch.Elapsed.TotalSeconds <= duration)
        {
            moneyDisplay.transform.localScale = Vector3.one *  Mathf.Lerp(1f, maxSize , (float)stopwatch.Elapsed.TotalSeconds / duration);
            yield return null;
        }

        stopwatch.Restart();
        while (stopwatch.Elapsed.TotalSeconds <= duration)
        {
            moneyDisplay.transform.localScale = Vector3.one *  Mathf.Lerp(maxSize, 1f , (float)stopwatch.Elapsed.TotalSeconds / duration);
            yield return null;
        }
    }

    /// <summary>
    /// Adds item to the inventory.
    /// If the inventory is full, the current item is thrown away and replaced.
    /// </summary>
    public bool tryAddItem(CollectibleItem item)
    {
        // When the inventory is full, the current item is dropped with zero strength and the new
        // item is inserted at the dropped item's index. This is the only path that returns false.
        if (items.Count == maxItemCount)
        {
            // With empty hands there is no current item to drop, so the new item is left lying.
            if (currentItem == null) return false;
            var index = items.IndexOf(currentItem);
            currentItem.throwItem(0);
            items.Insert(index, item);
            activateItem(item);
        }
        else
        {
            items.Add(item);
            // The current item is kept; only with empty hands does the new item become current.
            if (currentItem == null)
            {
                currentItem = item;
            }
            activateItem(currentItem);
        }

        return true;
    }

    private void setHint(CollectibleItem item)
    {
        // Both hints must be non-null; when both are empty the hint panel is hidden.
        if (item.usageHint1.Equals("") && item.usageHint2.Equals(""))
        {
            hints.transform.parent.gameObject.SetActive(false);
            return;
        }
        hints.transform.parent.gameObject.SetActive(true);
        hints.text = item.usageHint1 + "\n" + item.usageHint2;
    }

    public void removeCurrentItem()
    {
        if (currentItem == null) return;
        hints.transform.parent.gameObject.SetActive(false);
        items.Remove(currentItem);
        currentItem = null;
        // After removal, the last item in the list becomes current.
        if (items.Count > 0)
        {
            activateItem(items[items.Count-1]);
        }
        else
        {
            updateInventoryUI();
        }
    }
    
    public void activateItem(int index)
    {
        // An index out of range throws; Update checks items.Count before calling this.
        CollectibleItem newItem = items[index];
        if (newItem == null)
        {
            return;
        }

        activateItem(newItem);
    }

    public void activateItem(CollectibleItem item)
    {
        // Items not in the list are ignored.
        if (!items.Contains(item))
        {
            return;
        }

        // currentItem is set before deactivateItems(true) so that item is the one excluded.
        // deactivateItems hides the hint panel, and setHint shows it again.
        currentItem = item;
        deactivateItems(true);
        setHint(item);
        item.activate();
        updateInventoryUI();
    }

    private void deactivateItems(bool excludeCurrent = false)
    {
        // A copy lets the current item be taken out for exclusion without changing items.
        List<CollectibleItem> copyItemList = new List<CollectibleItem>(items);
        if (excludeCurrent)
        {
            copyItemList.Remove(currentItem);
        }
        
        foreach (var item in copyItemList)
        {
            item.deactivate();
        }

        hints.transform.parent.gameObject.SetActive(false);
        currentItem = excludeCurrent ? currentItem : null;
    }
    
    private void updateInventoryUI()
    {
        for (int i = 0; i < inventorySlots.Count; i++)
        {
            GameObject slot = inventorySlots[i];
            slot.GetComponent<Image>().color = inactive;
            slot.transform.localScale = Vector3.one * minItemSize;
            Material icon = null;
            // Slots beyond the item count get no icon, and their image is disabled.
            if (i < items.Count)
            {
                icon = items[i].icon;
            }

            Image image = inventorySlots[i].transform.GetChild(0).GetComponent<Image>();
            image.material = icon;
            image.enabled = icon != null;
        }

        if (currentItem != null)
        {
            // The slot at the current item's list index is highlighted, which requires that index
            // to be below the slot count.
            inventorySlots[items.IndexOf(currentItem)].GetComponent<Image>().color = active;
            inventorySlots[items.IndexOf(currentItem)].transform.localScale = Vector3.one * maxItemSize;
        }

        inventoryChange.Invoke();
    }
}
