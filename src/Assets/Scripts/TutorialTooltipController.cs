/*
 * Shows the tutorial's help cards by id, each card found by a linear search of the inspector
 * array. Show schedules a coroutine that fills the card's text from Idiomas and activates it after
 * a delay. SetSpriteOnTarget ties a card to a sprite, and LateUpdate then keeps it at that
 * sprite's position. The static tooltipsOn, read from PlayerPrefs in Awake, blocks new cards when
 * it is false.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TutorialTooltipController : SingletonController<TutorialTooltipController>
{
    //Opciones.Tooltips_Toggle lo cambia y lo guarda en PlayerPrefs "tooltips" ("true"/"false")
    public static bool tooltipsOn = true;

    /// <summary>
    /// Serializable so the array can be edited in the inspector; objetivo is hidden there because
    /// only SetSpriteOnTarget sets it.
    /// </summary>
    [System.Serializable]
    public class Tooltip
    {
        public string id;
        public GameObject tarjeta;
        public TextMeshProUGUI texto;
        [HideInInspector]
        public Transform objetivo;
    }

    [Header("Tarjetas de ayuda del tutorial")]
    public Tooltip[] tooltips;

    void Awake()
    {
        // Only the exact stored string "false" turns cards off, and this runs every time the
        // controller wakes.
        tooltipsOn = PlayerPrefs.GetString("tooltips") != "false";
    }

    void LateUpdate()
    {
        //Las tarjetas puestas sobre un sprite lo siguen mientras exista
        foreach (Tooltip tooltip in tooltips)
        {
            // Runs in LateUpdate, after Update has moved the sprites this frame. Hidden cards are
            // not moved.
            if (tooltip.objetivo != null && tooltip.tarjeta.activeSelf)
            {
                tooltip.tarjeta.transform.position = tooltip.objetivo.position;
            }
        }
    }

    public void Show(string id, float delay = 0)
    {
        // The flag is checked when the card is requested, so a card already waiting on its delay
        // still appears.
        if (!tooltipsOn)
        {
            return;
        }
        Tooltip tooltip = Buscar(id);
        if (tooltip != null)
        {
            StartCoroutine(MostrarCorrutina(tooltip, delay));
        }
    }

    IEnumerator MostrarCorrutina(Tooltip tooltip, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The text is looked up when the card is shown, so it uses the language active at that
        // moment; for example, id "Granjas_1" reads key "tooltip_Granjas_1".
        tooltip.texto.text = (string)Idiomas.keysJSON["tooltip_" + tooltip.id];
        tooltip.tarjeta.SetActive(true);
    }

    public void SetSpriteOnTarget(string id, SpriteRenderer sprite)
    {
        Tooltip tooltip = Buscar(id);
        if (tooltip != null)
        {
            tooltip.objetivo = sprite.transform;
            // Placed right away so the card is already in position before the next LateUpdate;
            // this call does not activate the card.
            tooltip.tarjeta.transform.position = sprite.transform.position;
        }
    }

    /// <summary>
    /// The first match wins if ids repeat. An unknown id only logs a message and returns null, so
    /// callers silently do nothing.
    /// </summary>
    Tooltip Buscar(string id)
    {
        foreach (Tooltip tooltip in tooltips)
        {
            if (tooltip.id == id)
            {
                return tooltip;
            }
        }
        Debug.Log("No hay tooltip con id " + id);
        return null;
    }
}
