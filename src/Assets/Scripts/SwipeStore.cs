/*
 * Snaps a scrollbar to evenly spaced stops, one per child of this object, and grows the child at
 * the current stop while shrinking the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeStore : MonoBehaviour
{
    public Scrollbar scrollbar;
    private float scroll_pos;
    private float[] pos;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The stops are rebuilt every frame. Example: 5 children give 0, 0.25, 0.5, 0.75 and 1,
        // with a snap window of ±0.125 around each.
        pos = new float[transform.childCount];
        float distance = (1f / (pos.Length - 1f));
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = distance * i;
        }
        if (Input.GetMouseButton(0))
        {
            // scroll_pos changes only while the button is held, so after release snapping aims at
            // the last dragged position.
            scroll_pos = scrollbar.value;
        }
        else
        {
            for (int i = 0; i < pos.Length; i++)
            {
                if (scroll_pos < pos[i] + (distance / 2f) && scroll_pos > pos[i] - (distance / 2f))
                {
                    // Moves 10% of the remaining gap per frame, so the scrollbar eases into the
                    // stop.
                    scrollbar.value = Mathf.Lerp(scrollbar.value, pos[i], 0.1f);
                }
            }
        }

        for (int i = 0; i < pos.Length; i++)
        {
            if (scroll_pos < pos[i] + (distance / 2f) && scroll_pos > pos[i] - (distance / 2f))
            {
                // Scales the chosen child toward 1.36 and every other child toward 0.8, each by
                // 10% per frame.
                transform.GetChild(i).transform.localScale = Vector2.Lerp(transform.GetChild(i).transform.localScale, new Vector2(1.36f, 1.36f), 0.1f);
                for (int a = 0; a < pos.Length; a++)
                {
                    if (a != i)
                    {
                        transform.GetChild(a).transform.localScale = Vector2.Lerp(transform.GetChild(a).transform.localScale, new Vector2(0.8f, 0.8f), 0.1f);
                    }
                }
            }
        }
    }
}
