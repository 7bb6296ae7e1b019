/*
 * Localized window for city changes. Enabling it, except in scene Nivel2020, shows rewards read
 * from PlayerPrefs, while Start sets the default texts once. ActivarVentana_HitoIxlelix replaces
 * title, description and reward from the given keys.
 */
using TMPro;
using UnityEngine;

public class VentanaCambiosCiudad : MonoBehaviour
{
    public TextMeshProUGUI titulo;
    public TextMeshProUGUI descripcion;
    public TextMeshProUGUI botonConfirmar;
    public TextMeshProUGUI recompensaRecursos;

    private void OnEnable()
    {
        // On first activation OnEnable runs before Start.
        if (GameController.escenaActual.name == "Nivel2020") return;

        NumerosRecursos();
    }

    void Start()
    {
        CambiarTextos();
    }

    private void NumerosRecursos()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key.
        recompensaRecursos.text = "+" + PlayerPrefs.GetInt("cambiosCiudadPotable").ToString() + Idiomas.potableIcono + " " + PlayerPrefs.GetInt("cambiosCiudadContaminada").ToString() + Idiomas.contaminadaIcono;
    }

    private void CambiarTextos()
    {
        titulo.text = (string)Idiomas.keysJSON["cambiosCiudadTitulo"];
        descripcion.text = (string)Idiomas.keysJSON["cambiosCiudadDesc"];
        botonConfirmar.text = (string)Idiomas.keysJSON["aceptar"];
    }

    /// <summary>
    /// Start sets the default texts only once, so these replaced texts stay when the window is
    /// reopened.
    /// </summary>
    public void ActivarVentana_HitoIxlelix(string tituloHito, string descHito, int potable)
    {
        titulo.text = (string)Idiomas.keysJSON[tituloHito];
        descripcion.text = (string)Idiomas.keysJSON[descHito];
        recompensaRecursos.text = "+" + potable.ToString() + Idiomas.potableIcono;
    }
}
