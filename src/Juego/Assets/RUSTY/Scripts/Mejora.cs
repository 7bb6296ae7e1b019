/*
 * Serializable data for one upgrade: icon, title, description, cost and whether it was bought.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

[System.Serializable]
public class Mejora
{
    public Sprite icono;
    public string titulo;
    public string descripcion;
    public int costo;
    public bool comprado;
}
