/*
 * Fills the credits text from the localized key table and scrolls it upward at a constant speed.
 * Start builds all the text once through Texto. OnEnable puts the content back at its anchored
 * origin each time the panel is enabled, and Update then moves it up by velocidad units per
 * second.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class Creditos : MonoBehaviour
{
    public RectTransform contenidoObject;
    public float velocidad;
    public Color colorTitulos;

    public TextMeshProUGUI texto1, texto2,
    bloque1 , bloque2, bloque3, botonTexto;

    private void Start() 
    {
        Texto();
    }
    /// <summary>
    /// Runs before Start on the first enable and again on every later one, so reopening the credits
    /// restarts the scroll from the top.
    /// </summary>
    private void OnEnable() 
    {
        contenidoObject.anchoredPosition = Vector3.zero;
    }
    /// <summary>
    /// Moves the world position, made frame-rate independent through Time.deltaTime. Nothing here
    /// stops it, so the content keeps rising while the object is enabled.
    /// </summary>
    void Update()
    {
        contenidoObject.position = contenidoObject.position + Vector3.up * velocidad * Time.deltaTime;
    }
    /// <summary>
    /// Public so the text can be rebuilt, for example after a language change. bloque1 is cleared
    /// first because every section is appended with +=. Each section is a styled title, then its
    /// names, then a gap.
    /// </summary>
    public void Texto()
    {
        texto1.text = Idiomas.keysJSON["credits_Produccion_title"];
        texto2.text = Idiomas.keysJSON["credits_Asociacion_title"];
        // bloque 1
        bloque1.text = "";
        bloque1.text += AgregarTitulo_Bloque("credits_Direccion_title");
        bloque1.text += Idiomas.keysJSON["credits_Direccion_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Lead:Prog_title");
        bloque1.text += Idiomas.keysJSON["credits_Lead:Prog_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Lead:Art_title");
        bloque1.text += Idiomas.keysJSON["credits_Lead:Art_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Music_title");
        bloque1.text += Idiomas.keysJSON["credits_Music_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Prog_title");
        bloque1.text += Idiomas.keysJSON["credits_Prog_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Art_title");
        bloque1.text += Idiomas.keysJSON["credits_Art_names"];

        Espacio();
        bloque1.text += AgregarTitulo_Bloque("credits_GD_title");
        bloque1.text += Idiomas.keysJSON["credits_GD_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Narrativa_title");
        bloque1.text += Idiomas.keysJSON["credits_Narrativa_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Ingles_title");
        bloque1.text += Idiomas.keysJSON["credits_Ingles_names"];

        Espacio();

        bloque1.text += AgregarTitulo_Bloque("credits_Business_title");
        bloque1.text += Idiomas.keysJSON["credits_Business_names"];

        Espacio();
        
        bloque1.text += AgregarTitulo_Bloque("credits_Trailer_title");
        bloque1.text += Idiomas.keysJSON["credits_Trailer_names"];

        Espacio();
        bloque1.text += AgregarTitulo_Bloque("credits_Colaborador_title");
        bloque1.text += Idiomas.keysJSON["credits_Colaborador_names"];

        Espacio();

        //bloque 2
        bloque2.text = Idiomas.keysJSON["credits_Gracias_name"];

        //bloque 3
        bloque3.text = Idiomas.keysJSON["credits_Vertical_title"];

        botonTexto.text = Idiomas.keysJSON["menuPrincipal"];
    }

    /// <summary>
    /// Wraps the localized title in TextMeshPro rich-text tags for size 22 and a fixed color,
    /// followed by two line breaks before the names.
    /// </summary>
    private string AgregarTitulo_Bloque(string keyJson)
    {
        return "<size=22><color=#5DD9D4>" + Idiomas.keysJSON[keyJson] + "</color></size>\n\n";
    }
    /// <summary>
    /// Appends six line breaks to bloque1 only.
    /// </summary>
    private void Espacio()
    {
        bloque1.text += "\n\n\n\n\n\n";
    }
}
