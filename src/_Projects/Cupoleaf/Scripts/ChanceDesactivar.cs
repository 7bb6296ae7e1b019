/*
 * On Awake, deactivates its object when a 1–100 roll is at most chance.
 */
using UnityEngine;
public class ChanceDesactivar : MonoBehaviour
{
    public int chance;

    private void Awake()
    {
        var thisChance = Random.Range(1, 101);
        if (thisChance <= chance)
        {
            gameObject.SetActive(false);
        }
    }
}
