/*
 * Moves the linked MenuPrincipal's selection marker onto the selected difficulty button and makes
 * it visible.
 */
using UnityEngine;
using TMPro;

public class EventoDificultadAnim : MonoBehaviour
{
    public MenuPrincipal menuPrincipal;

    public void ActivarMarcaSeleccionado()
    {
        menuPrincipal.Marca_Seleccinado.transform.position = menuPrincipal.botonDificultad_Seleccionada.transform.position;
        menuPrincipal.Marca_Seleccinado.gameObject.SetActive(true);
    }
}
