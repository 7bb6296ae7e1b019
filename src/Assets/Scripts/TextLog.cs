/*
 * Builds a game log of rich-text lines (a day's resource totals, character dialogue and daily
 * weather) and appends each to listaMensajesLog. Every append immediately writes the whole list to
 * PlayerPrefs, and Start reloads it, so the log carries over between sessions. MostrarMensajes
 * renders all entries newest-first into one TextMeshPro label. Localized words and icon strings
 * come from Idiomas.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;

/// <summary>
/// Marking Mensaje serializable lets Unity store and show the public list in the inspector.
/// </summary>
[System.Serializable]

public class Mensaje
{
    public string texto;
}

public class TextLog : MonoBehaviour
{
    /// <summary>
    /// The list index of each entry matches its PlayerPrefs key, so entry i is saved as "mensaje" +
    /// i.
    /// </summary>
    public List<Mensaje> listaMensajesLog;
    public TextMeshProUGUI textLog;

    public RectTransform content;
    void Start()
    {
        CargarLista();
    }

    public void Mensaje_Recursos(int turno, float potable, float limpia, float contaminada, float dinero, float comida, float temporita = 0)
    {
        Mensaje nuevoMensaje = new Mensaje();

        nuevoMensaje.texto = "<color=grey>" + Idiomas.keysJSON["dia"] + " " + turno.ToString() + ":</color>   " + potable.ToString() + Idiomas.potableIcono + " " + limpia.ToString() + Idiomas.limpiaIcono + " " + contaminada.ToString() + Idiomas.contaminadaIcono + " " + dinero.ToString() + Idiomas.dineroIcono + " " + comida.ToString() + Idiomas.comidaIcono;

        // Zero counts as no value, so a temporita of exactly 0 is left out; a temporita of 2
        // appends " 2" followed by its icon.
        if (temporita != 0)
        {
            nuevoMensaje.texto += " " + temporita.ToString() + Idiomas.temporitaIcono;
        }

        listaMensajesLog.Add(nuevoMensaje);

        GuardarLista();

    }

    public void Mensaje_Dialogo(string texto)
    {
        Mensaje nuevoMensaje = new Mensaje();

        nuevoMensaje.texto = "<color=grey>" + Idiomas.keysJSON["nombreMartin"] + ":</color><size=10>   " + texto + "</size>";
        listaMensajesLog.Add(nuevoMensaje);

        GuardarLista();
    }

    public void Mensaje_Clima(int turno, char numeroClima, float aguaGanada = 0, float aguaPerdida = 0)
    {
        string clima = "";

        switch (numeroClima)
        {
            // Code '0' logs nothing. An unknown code falls to default, which leaves clima empty
            // and still logs a day header with no weather text.
            case '0':
                return;
            case '1':
                // A minus sign is put in front of aguaPerdida, so pass a positive amount: 40 shows
                // as "-40".
                clima = Idiomas.keysJSON["soleado"] + ",  -" + aguaPerdida + " " + Idiomas.limpiaIcono + " -300 " + Idiomas.contaminadaIcono;

                break;
            case '2':
                clima = Idiomas.keysJSON["lluvia"] + ",  " + aguaGanada + " " + Idiomas.limpiaIcono;

                break;
            case '3':
                clima = Idiomas.keysJSON["nieve"];

                break;
            case '4':
                clima = Idiomas.keysJSON["arena"];

                break;
            case '5':
                clima = Idiomas.keysJSON["smog"];

                break;
            case '6':
                clima = Idiomas.keysJSON["terremoto"];

              
                break;

            default:

                break;

        }

        print(numeroClima + "numero climaaa");

        Mensaje nuevoMensaje = new Mensaje();

        nuevoMensaje.texto = "<color=grey>" + Idiomas.keysJSON["dia"] + " " + turno.ToString() + ". " + Idiomas.keysJSON["climaHoy"] + ":</color>  " + clima;

        listaMensajesLog.Add(nuevoMensaje);
        GuardarLista();
    }

    public void MostrarMensajes()
    {
        textLog.text = "";
        for (int i = 0; i < listaMensajesLog.Count; i++)
        {
            string nuevoMensaje = textLog.text;
            // Each entry is inserted at position 0, which reverses the order: entries A then B
            // produce "B\n\nA\n\n", with the latest entry on top.
            nuevoMensaje = nuevoMensaje.Insert(0, listaMensajesLog[i].texto + "\n\n");

            textLog.text = nuevoMensaje;
        }

        // Resets the scroll content's position after the text is rebuilt.
        content.anchoredPosition = Vector3.zero;

        print("Log Mostrado");
    }

    void GuardarLista()
    {
        // Every save rewrites the count and all entries. Keys left over from a longer earlier list
        // stay stored but lie beyond the saved count, so they are never loaded.
        PlayerPrefs.SetInt("cantidadMensajes", listaMensajesLog.Count);

        for (int i = 0; i < listaMensajesLog.Count; i++)
        {
            PlayerPrefs.SetString("mensaje" + i, listaMensajesLog[i].texto);
        }

        print("Logs Guardados");
    }

    void CargarLista()
    {
        // GetInt returns 0 when the key is missing, so a first run loads nothing.
        int cantInt = PlayerPrefs.GetInt("cantidadMensajes");

        for (int i = 0; i < cantInt; i++)
        {
            Mensaje nuevoMensaje = new Mensaje();

            nuevoMensaje.texto = PlayerPrefs.GetString("mensaje" + i);

            listaMensajesLog.Add(nuevoMensaje);

        }

        print("Logs Cargados");
    }




}
