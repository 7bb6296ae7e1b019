/*
 * Persists the event system's state in PlayerPrefs as JSON, under a key built from "Eventos." and
 * the current year, so each year keeps its own record. Save collects the running event with its
 * place and turn count, the played-event history, global parameters that hold a value, and every
 * event's desactivado flag. Load writes them back into the controller's lists and places. It must
 * run after the controller has merged its events and initialized its places, since everything is
 * matched by key or by place.
 */
using System.Collections.Generic;
using UnityEngine;
public class EventosControladorSavegame
{
    EventosControlador _controlador;

    public EventosControladorSavegame(EventosControlador controlador)
    {
        _controlador = controlador;
    }

    /// <summary>
    /// Returns the first parameter with this name across all events, so a restored global parameter
    /// reuses the object an event already holds.
    /// </summary>
    ParametroEventoData GetParametro(string nombre)
    {
        foreach (var ev in _controlador.Eventos)
        {
            if(ev.parametros != null)
            {
                foreach (var p in ev.parametros)
                {
                    if (p.nombre == nombre)
                    {
                        return p;
                    }
                }
            }
        }

        return null;
    }

    public void Load()
    {
        var anio = GameController.AnioActual;
        var json = PlayerPrefs.GetString(string.Format("Eventos.{0}", anio), null);
        // No saved data for this year: the controller keeps its asset defaults.
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        var data = JsonUtility.FromJson<EventosSavegame>(json);
        // An empty key means no event was running when the state was saved.
        if (!string.IsNullOrEmpty(data.eventoActual.key))
        {
            var eventoData = _controlador.GetEvento(data.eventoActual.key);
            if (eventoData != null)
            {
                foreach (var lugar in _controlador.LugarEventos)
                {
                    if (lugar.lugar == data.eventoActual.lugar)
                    {
                        // Reactivates the event at the first place whose lugar matches and
                        // restores its turn counter.
                        lugar.ActivarEvento(eventoData, data.eventoActual.contadorTurnos);
                        break;
                    }
                }
            }
        }

        if (data.eventosAnteriores != null)
        {
            _controlador.EventosAnteriores.Clear();
            _controlador.EventosAnteriores.AddRange(data.eventosAnteriores);
        }

        if (data.parametrosGlobales != null)
        {
            // Refilled in place rather than replaced, because each EventoData points at this same
            // list.
            _controlador.ParametrosGlobales.Clear();
            foreach (var parametro in data.parametrosGlobales)
            {
                var p = GetParametro(parametro.nombre);
                if (p == null)
                {
                    p = new ParametroEventoData
                    {
                        nombre = parametro.nombre
                    };
                }
                _controlador.ParametrosGlobales.Add(p);
                p.SetValor(parametro.valorInt, parametro.valorStr);
            }
        }

        if (data.eventos != null)
        {
            foreach (var e in data.eventos)
            {
                var evento = _controlador.GetEvento(e.key);
                if (evento != null)
                {
                    // Saved keys that match no current event are ignored.
                    evento.desactivado = e.desactivado;
                }
            }
        }
    }

    public void Save()
    {

        var data = new EventosSavegame();

        // Only the first place holding an event is stored.
        foreach (var lugar in _controlador.LugarEventos)
        {
            if (lugar.EventoActual != null)
            {
                data.eventoActual.key = lugar.EventoActual.key;
                data.eventoActual.lugar = lugar.lugar;
                data.eventoActual.contadorTurnos = lugar.ContadorTurnos;

                break;
            }
        }

        data.eventosAnteriores = _controlador.EventosAnteriores;

        data.parametrosGlobales = new List<ParametroEventoSavegame>();
        foreach (var p in _controlador.ParametrosGlobales)
        {
            if (p.TieneValor)
            {
                // Text parameters are stored with valorInt -1; parameters without a value are left
                // out.
                var pData = new ParametroEventoSavegame
                {
                    nombre = p.nombre,
                    valorInt = p.IsInt() ? p.GetInt() : -1,
                    valorStr = p.GetString()
                };
                data.parametrosGlobales.Add(pData);
            }
        }

        data.eventos = new List<EventoSavegame>();
        foreach (var e in _controlador.Eventos)
        {
            var eData = new EventoSavegame
            {
                key = e.key,
                desactivado = e.desactivado
            };
            data.eventos.Add(eData);
        }

        var anio = GameController.AnioActual;
        PlayerPrefs.SetString(string.Format("Eventos.{0}", anio), JsonUtility.ToJson(data));
    }
}

/// <summary>
/// JSON shape written and read by JsonUtility; its list fields start empty.
/// </summary>
[System.Serializable]
public class EventosSavegame
{
    public EventoActualSavegame eventoActual;
    public List<string> eventosAnteriores = new List<string>();
    public List<ParametroEventoSavegame> parametrosGlobales = new List<ParametroEventoSavegame>();
    public List<EventoSavegame> eventos = new List<EventoSavegame>();
}
