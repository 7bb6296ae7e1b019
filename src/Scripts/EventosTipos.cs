using System;

// Lugares de la ciudad donde puede aparecer un evento (LugarEvento.lugar).
// Es [Flags]: la condicion de un evento puede sumar varios lugares.
[Flags]
public enum LugarTipo
{
    Ninguno = 0,
    Ciudad = 1,
    Campo = 2,
    Industria = 4,
    Rio = 8,
    Asentamientos = 16,
}

// Anio en que ocurre un evento; 0 = cualquier anio.
[Flags]
public enum AnioTipo
{
    Ninguno = 0,
    Anio2020 = 1,
    Anio2050 = 2,
}

public enum ComparadorTipo
{
    Igual = 0,
    Mayor = 1,
    Menor = 2,
}

// Recurso o accion al que afecta la variable de una opcion (o que mira un activador).
public enum VariableTipo
{
    Otra = 0,
    Alimento = 1,
    Dinero = 2,
    Limpia = 3,
    Potable = 4,
    Contaminada = 5,
    Poblacion = 6,
    Desarrollo = 7,
    Asentamientos = 8,
    Crisis = 9,
    ActivarEvento = 10,
    DesactivarEvento = 11,
}

public enum ValorTipo
{
    Numerico = 0,
    Porcentaje = 1,
    Parametro = 2,
    String = 3,
}

[Serializable]
public struct EventoActualSavegame
{
    public string key;
    public LugarTipo lugar;
    public int contadorTurnos;
}

[Serializable]
public class ParametroEventoSavegame
{
    public string nombre;
    public int valorInt;
    public string valorStr;
}

[Serializable]
public class EventoSavegame
{
    public string key;
    public bool desactivado;
}
