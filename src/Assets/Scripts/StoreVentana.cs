/*
 * Wraps the store window. Open, Close and IsOpen work through the window's GameObject, and
 * ConfigureLink hands a card to one of the serialized scroll link scripts. In Start, it turns the
 * window's ListBox children into the circular list's boxes, sizes the list container, initializes
 * the list and selects a starting box.
 */
using UnityEngine;
using System.Collections.Generic;
using AirFishLab.ScrollingList;

public class StoreVentana : MonoBehaviour
{
    [SerializeField]
    private ScrollItemLinkScript[] links;
    [SerializeField]
    private CircularScrollingList circularScroll;

    public void ConfigureLink(GameObject item, int linkIndex)
    {
        links[linkIndex].ConfigureItem(circularScroll, item);
    }

    void Start()
    {
        circularScroll._listBoxes = new List<ListBox>(GetComponentsInChildren<ListBox>());
        // This is taken before Reverse, so the starting box is the second ListBox in hierarchy
        // order; at least two boxes are needed.
        var firstBox = circularScroll._listBoxes[1];

        circularScroll._listBoxes.Reverse();
        circularScroll.GetComponent<PrefabListBank>().Configure(circularScroll._listBoxes.Count);

        float widthCell = firstBox.GetComponent<RectTransform>().sizeDelta.x;
        RectTransform backProtector = circularScroll.gameObject.GetComponent<RectTransform>();

        // Both layout components are disabled so they no longer resize or arrange the list
        // container.
        circularScroll.gameObject.GetComponent<UnityEngine.UI.ContentSizeFitter>().enabled = false;
        circularScroll.gameObject.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>().enabled = false;

        backProtector.anchorMin = new Vector2(0.5f, backProtector.anchorMin.y);
        backProtector.anchorMax = new Vector2(0.5f, backProtector.anchorMax.y);

        // Example: 5 boxes each 200 wide give a container 1000 wide, centred on its parent's
        // horizontal middle by the 0.5 anchors.
        backProtector.sizeDelta = new Vector2(widthCell * circularScroll._listBoxes.Count, backProtector.sizeDelta.y);

        circularScroll.Initialize();
        circularScroll.SelectContentID(firstBox.contentID, true);
    }

    public bool IsOpen()
    {
        // activeInHierarchy is also false when a parent is inactive, even if this object's own
        // flag is set.
        return this.gameObject.activeInHierarchy;
    }

    public void Open()
    {
        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
