/*
 * Holds the data that defines events: a ScriptableObject asset lists events, and each event has a
 * trigger condition, random parameters and answer options whose variables change game values. When
 * an event starts, each of its parameters rolls a value and is added to parametrosGlobales.
 * GetParametro searches that list, and ReemplazarParametros uses it to put the values into text. A
 * parameter's value is computed once and then cached, so repeated reads return the same roll.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

[CreateAssetMenu(fileName = "DefinicionEventos", menuName = "ScriptableObjects/DefinicionEventos", order = 1)]
public class DefinicionEventos : ScriptableObject
{
    public List<EventoData> eventos;
}


[Serializable]
public class EventoData
{
    public string key;
    public string nombre;
    public string descripcion;
    public string imagen;
    /// <summary>
    /// Not stored in the asset, so it keeps its default until it is set at runtime.
    /// </summary>
    [NonSerialized]
    public Sprite sprite;
    public bool desactivado = false;

    public CondicionEventoData condicion;

    public List<ParametroEventoData> parametros;

    [NonSerialized]
    public List<ParametroEventoData> parametrosGlobales;

    public List<OpcionEventoData> opciones;

    public void ComenzarEvento()
    {
        // Rolls each parameter, keeping any value already set, then appends it to
        // parametrosGlobales. Lookups and text replacement therefore see only parameters of events
        // that have started.
        foreach (var param in parametros)
        {
            param.CalcularValor();
            parametrosGlobales.Add(param);
        }
    }

    public ParametroEventoData GetParametro(string paramNombre)
    {
        foreach (var param in parametrosGlobales)
        {
            // The first parameter with a matching name wins, and null is returned when no name
            // matches.
            if (param.nombre == paramNombre)
            {
                return param;
            }
        }
        return null;
    }
}

public static class EventosUtils
{
    /// <summary>
    /// Replaces every occurrence of each parameter name with its value. String values are
    /// localization keys and are translated first. For example, a numeric parameter named N that
    /// rolled 4 turns "N coins" into "4 coins".
    /// </summary>
    public static string ReemplazarParametros(this EventoData evento, string texto)
    {
        foreach (var param in evento.parametrosGlobales)
        {
            string paramValor = param.GetString();
            if (param.IsString())
            {
                paramValor = Idiomas.keysJSON[paramValor].ToString();
            }
            texto = texto.Replace(param.nombre, paramValor);
        }
        return texto;
    }
}

[Serializable]
public class ParametroEventoData
{
    public string nombre;
    public int valorMin;
    public int valorMax;
    public List<string> strings;

    private int valorInt = -1;
    private string valorStr;
    private bool valorCalculado = false;

    public void SetValor(int vInt, string vStr)
    {
        // Marks the value as computed, so a later CalcularValor keeps this value instead of
        // rolling.
        valorCalculado = true;
        valorInt = vInt;
        valorStr = vStr;
    }

    public void CalcularValor()
    {
        if (valorCalculado)
        {
            return;
        }

        valorCalculado = true;

        // A non-empty strings list makes this a string parameter, and valorInt is set to -1 as the
        // marker that IsInt and IsString read.
        if (strings != null && strings.Count > 0)
        {
            valorInt = -1;
            valorStr = strings[UnityEngine.Random.Range(0, strings.Count)];
        }
        else
        {
            // Random.Range on ints excludes the upper bound, hence the +1: valorMin 2 and valorMax
            // 5 give 2, 3, 4 or 5.
            valorInt = UnityEngine.Random.Range(valorMin, valorMax + 1);
            valorStr = valorInt.ToString();
        }
    }

    public bool TieneValor { get { return valorCalculado; } }

    public bool IsInt()
    {
        // The type is read from the sign of valorInt, not from the strings list.
        return valorInt >= 0;
    }

    public bool IsString()
    {
        return valorInt < 0;
    }

    public int GetInt()
    {
        if (!valorCalculado)
        {
            CalcularValor();
        }
        return valorInt;
    }

    public string GetString()
    {
        if (!valorCalculado)
        {
            CalcularValor();
        }
        return valorStr;
    }
}

[Serializable]
public class CondicionEventoData
{
    public ComparadorTipo segmentoComparador;
    public int segmentoValor;
    public AnioTipo anio;
    public LugarTipo lugar;

    public List<ActivadorEventoData> activadores;
}

[Serializable]
public class ActivadorEventoData
{
    public VariableTipo variable;
    public ComparadorTipo comparador;
    public int valor;
}

[Serializable]
public class OpcionEventoData
{
    public string key;
    public string descripcion;
    public string textoRecompensa;

    public List<VariableEventoData> variables;

    public bool recursosSuficientes = true;
}

[Serializable]
public class VariableEventoData
{
    public VariableTipo tipo;
    public ValorTipo valorTipo;
    public int valor;
    public string valorStr;
    public float porcentaje;
    public string parametro;
}
