/*
 * A map location under an EventosControlador that holds one data-driven event for a limited number
 * of turns. ActivarEvento stores the event and shows the object. Each PasarTurno counts one turn
 * down and swaps the duration sprite; at zero it deactivates the event, and the controller picks a
 * random option for it. CompletarEvento clears the event without that automatic choice.
 */
using TMPro;
using UnityEngine;

public class LugarEvento : MonoBehaviour
{
    public LugarTipo lugar;

    private EventoData _eventoData;
    private int _contadorTurnos;
    private int _duracionEventoTurnos = 3;

    public EventoData EventoActual { get { return _eventoData; } }

    public int ContadorTurnos { get { return _contadorTurnos; } }

    [SerializeField]
    private SpriteRenderer spriteDuracion;

    private EventosControlador _controlador;

    public Sprite[] imagenesContador;


    public void Inicializar(EventosControlador controlador)
    {
        _controlador = controlador;

        DesactivarEvento();
    }

    public void ActivarEvento(EventoData data, int contadorTurnos = -1)
    {
        _eventoData = data;
        // -1 selects the default of 3 turns; any other value is used as given.
        _contadorTurnos = contadorTurnos == -1 ? _duracionEventoTurnos : contadorTurnos;

        CambiarSpriteDuracion();

        gameObject.SetActive(true);
    }

    public void DesactivarEvento()
    {
        // Only an event that is still active in the hierarchy is resolved automatically. From
        // Inicializar, _eventoData is null, so the location is just hidden.
        if (gameObject.activeInHierarchy && _eventoData != null)
        {
            SoundManager.Play_EventoOut();

            _controlador.SeleccionarOpcionRandom(_eventoData);
        }

        _eventoData = null;
        gameObject.SetActive(false);
    }

    public void CompletarEvento()
    {
        _eventoData = null;
        gameObject.SetActive(false);
    }

    public void InstanciarBalloonOpcion(GameObject obj, OpcionEventoData opcion)
    {
        Debug.Log("Descripcion opcion evento " + Idiomas.keysJSON[opcion.descripcion]);

        var balloon = Instantiate(obj, gameObject.transform.position, Quaternion.identity);

        // The prefab must have these child paths with TextMeshPro components. The description is a
        // localization key, while the reward text is shown raw.
        var descripcionBalloon = balloon.transform.Find("Contenido_BalloonOpcion/TextoDescripcion").GetComponent<TextMeshPro>();
        descripcionBalloon.text = Idiomas.keysJSON[opcion.descripcion];

        var recompensaBalloon = balloon.transform.Find("Contenido_BalloonOpcion/TextoRecompensa").GetComponent<TextMeshPro>();
        recompensaBalloon.text = opcion.textoRecompensa;
    }

    public bool EventoActivo()
    {
        return gameObject.activeSelf;
    }

    public void clickMouse()
    {
        _controlador.MostrarEvento(_eventoData);
    }

    void OnMouseUpAsButton()
    {
    }

    public void PasarTurno()
    {
        _contadorTurnos--;
        CambiarSpriteDuracion();

        // Starting from 3, the third call drops the count to 0 and expires the event.
        if (_contadorTurnos <= 0)
        {
            DesactivarEvento();
        }
    }

    private void CambiarSpriteDuracion()
    {
        if (_contadorTurnos >= 3)
        {
            spriteDuracion.sprite = imagenesContador[0];
        }

        if (_contadorTurnos == 2)
        {
            spriteDuracion.sprite = imagenesContador[1];
        }

        if (_contadorTurnos <= 1)
        {
            spriteDuracion.sprite = imagenesContador[2];
        }
    }
}
