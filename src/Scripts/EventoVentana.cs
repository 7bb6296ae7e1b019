/*
 * Fills and shows the event window for an EventoData, then reports the option the player picks
 * back through a callback. SeleccionarOpcion invokes that callback, closes the window and, in the
 * Nivel2020 scene, asks the Ixlelix building to check again. The static Edificios.click flag is
 * cleared while the window is open and restored when it closes, which blocks other clicks and a
 * second opening.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EventoVentana : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI titulo;

    [SerializeField]
    private TextMeshProUGUI tituloVentana;

    [SerializeField]
    private TextMeshProUGUI descripcion;

    [SerializeField]
    private TextMeshProUGUI descripcion2;

    [SerializeField]
    private Image imagen;

    [SerializeField]
    private OpcionEventoVentana[] opciones;

    private EventoData _evento;

    private Action<EventoData, OpcionEventoData> _onSeleccionarOpcionClick;

    private EdificioIxlelix ixlelix;

    void Start()
    {
        if (GameController.escenaActual.name == "Nivel2020")
        {
            ixlelix = FindObjectOfType<EdificioIxlelix>();
        }
    }

    public void MostrarVentana(EventoData evento, Action<EventoData, OpcionEventoData> onSeleccionarOpcionClick)
    {
        // Nothing is shown while Edificios.click is false, for example during an assistant dialog.
        if (!Edificios.click) return;

        Edificios.click = false;

        gameObject.SetActive(true);

        _evento = evento;
        _onSeleccionarOpcionClick = onSeleccionarOpcionClick;

        // Titulo
        var nombre = Idiomas.keysJSON.HasKey(evento.nombre) ? Idiomas.keysJSON[evento.nombre] : evento.nombre;
        // The name is looked up as a localization key, and the raw name is used when the key is
        // missing; the description is handled the same way before its parameters are replaced.
        titulo.text = nombre;
        tituloVentana.text = nombre;

        // Imagen
        imagen.sprite = evento.sprite != null ? evento.sprite : null;

        // Descripcion
        var desc = Idiomas.keysJSON.HasKey(evento.descripcion) ? Idiomas.keysJSON[evento.descripcion] : evento.descripcion;
        desc = evento.ReemplazarParametros(desc);
        descripcion.text = desc;
        descripcion2.text = desc;

        // Opciones
        foreach (var item in opciones)
        {
            item.gameObject.SetActive(false);
        }

        // All slots are hidden first, then one is shown per event option; options beyond the
        // number of slots are not displayed.
        for (int i = 0; i < evento.opciones.Count; i++)
        {
            var opcion = evento.opciones[i];
            if (opciones.Length <= i) break;

            var opcionUI = opciones[i];
            opcionUI.gameObject.SetActive(true);
            opcionUI.MostrarOpcion(evento, opcion, SeleccionarOpcion);
        }
    }

    private void SeleccionarOpcion(OpcionEventoData opcion)
    {
        // The callback runs before the window closes, while _evento still holds the event.
        _onSeleccionarOpcionClick?.Invoke(_evento, opcion);

        CerrarVentana();

        if (ixlelix != null)
        {
            ixlelix.CheckConciencia();
        }
    }

    public void CerrarVentana()
    {
        Edificios.click = true;
        gameObject.SetActive(false);
    }
}
