/*
 * Shows the town hall window's list of bought upgrades. On Start it looks up the canvas, Mejoras
 * and Recursos. After a delay it adds one plaque per true entry in Recursos.mejoraComprada, each
 * with that upgrade's icon and localized texts, and sets the list title. While the window is open,
 * Escape closes it, and the three tab buttons each show one panel and hide the other two.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Alcaldia : Edificios
{
    private UI_Canvas uiScript;

    public GameObject pestaña1;
    public GameObject pestaña2;
    public GameObject pestaña3;
    private Mejoras mejoras;
    private Recursos recursos;

    public GameObject placaMejoraComprada;
    public GameObject contentObject_Placas;
    public TextMeshProUGUI tituloListaMejorasAplicadas;
    private void Start()
    {
        uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
        mejoras = FindObjectOfType<Mejoras>();
        recursos = FindObjectOfType<Recursos>();
        // Invoke looks the method up by its name string, so renaming
        // Buscar_Techs_Aplicadas_Ventana stops this call without a compile error.
        Invoke("Buscar_Techs_Aplicadas_Ventana", 1.2f);
    }

    void Update()
    {
        if (ventanaEdificio.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarVentana();
            }
        }
    }

    private void Buscar_Techs_Aplicadas_Ventana()
    {
        int cont = 0;
        // The array position is the upgrade id: {false, true, false, true} builds plaques for ids
        // 1 and 3, in that order.
        foreach (bool techIDurante in recursos.mejoraComprada)
        {
            if (techIDurante)
            {
                InstanciarPlacaMejora(cont);
            }
            cont += 1;
        }

        tituloListaMejorasAplicadas.text = (string)Idiomas.keysJSON["Log_titulo"];
    }

    public void InstanciarPlacaMejora(int idMejora)
    {
        // The prefab needs children at Text_NombreMejora, Text_Descripcion and Icono/IconoSprite.
        // For id 3 the keys are "mejora3_Log_Desc" and "mejora3Titulo"; the title key has no
        // underscore.
        GameObject placa = Instantiate(placaMejoraComprada, contentObject_Placas.transform);
        TextMeshProUGUI titulo = placa.transform.Find("Text_NombreMejora").GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI descripcion = placa.transform.Find("Text_Descripcion").GetComponent<TextMeshProUGUI>();
        Sprite newSprite = mejoras.iconoMejoras[idMejora];
        placa.transform.Find("Icono/IconoSprite").GetComponent<Image>().sprite = newSprite;
        descripcion.text = (string)Idiomas.keysJSON["mejora" + idMejora.ToString() + "_Log_Desc"];
        titulo.text = (string)Idiomas.keysJSON["mejora" + idMejora.ToString() + "Titulo"];
    }


    public void Boton1()
    {
        pestaña1.SetActive(true);
        pestaña2.SetActive(false);
        pestaña3.SetActive(false);
    }

    public void Boton2()
    {
        pestaña2.SetActive(true);
        pestaña1.SetActive(false);
        pestaña3.SetActive(false);
    }

    public void Boton3()
    {
        pestaña3.SetActive(true);
        pestaña1.SetActive(false);
        pestaña2.SetActive(false);
    }
}
