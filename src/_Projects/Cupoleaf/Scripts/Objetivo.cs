/*
 * Plain serializable data for one objective; the inspector shows every field except objeto.
 */
using UnityEngine;

[System.Serializable]
public class Objetivo
{
    public int ID;
    public string escena;
    public bool enProgreso;
    public bool terminado;
    public string nombre;
    public string descripcion;
    public string pista;

    [HideInInspector]
    public GameObject objeto;

    public bool cambiaSegmento;
    public int activarOtroObjetivo;

}
