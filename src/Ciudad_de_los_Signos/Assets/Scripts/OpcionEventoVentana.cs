/*
 * Displays one event option: its text, localized when the description is a known key and with
 * event parameters substituted, plus a reward line built from the option's variables. Building
 * that line also decides affordability, tinting the texts with colorNoSuficiente and disabling the
 * button when a cost would push a resource below zero. Clicking hands the option to the callback
 * given in MostrarOpcion.
 */
using System;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OpcionEventoVentana : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] TextMeshProUGUI recompensaText;

    OpcionEventoData _opcion;
    Action<OpcionEventoData> _onClick;
    EventoData _evento;

    public Button botonOpcion;
    /// <summary>
    /// Static and assigned in each instance's Awake, so all option windows read the same Recursos.
    /// </summary>
    static Recursos recursos;
    public Color colorNoSuficiente;
    public bool recursosSuficientes = true;

    private void Awake()
    {
        recursos = FindObjectOfType<Recursos>();
    }

    void Start()
    {

    }
    public void MostrarOpcion(EventoData evento, OpcionEventoData opcion, Action<OpcionEventoData> onClick)
    {
        _evento = evento;
        _opcion = opcion;
        _onClick = onClick;
        var texto = Idiomas.keysJSON.HasKey(opcion.descripcion) ? (string)Idiomas.keysJSON[opcion.descripcion] : opcion.descripcion;
        texto = EventosUtils.ReemplazarParametros(evento, texto);
        text.text = texto;
        recompensaText.text = GetTextoRecompensa();
        // The same reward string is also stored on the option as textoRecompensa.
        opcion.textoRecompensa = GetTextoRecompensa();
    }

    /// <summary>
    /// Each counted variable adds an icon and a signed value, separated by two spaces: food -5 and
    /// money +20 give comidaIcono-5, then two spaces, then dineroIcono+20. Numeric zeros add
    /// nothing, not even a separator.
    /// </summary>
    string GetTextoRecompensa()
    {
        var str = new StringBuilder();
        var first = true;

        // Reset once per call. After a failed check it stays false for the remaining variables, so
        // the button ends disabled if any cost is unaffordable.
        recursosSuficientes = true;

        for (int i = 0; i < _opcion.variables.Count; i++)
        {
            var variable = _opcion.variables[i];
            if (variable.valorTipo == ValorTipo.Parametro)
            {
                // Writes the parameter's int into the variable itself, so later reads of valor,
                // such as the controller's affordability check, see it.
                variable.valor = _evento.GetParametro(variable.parametro).GetInt();
            }

            if (variable.valor == 0 && variable.valorTipo == ValorTipo.Numerico)
            {
                continue;
            }

            if (!first)
            {
                str.Append("  ");
            }

            switch (variable.tipo)
            {
                case VariableTipo.Alimento:
                    str.Append(Idiomas.comidaIcono);

                    // Same rule as the controller's CheckRecursos_Opcion: with comidaActual 3, a
                    // valor of -5 gives -2 and marks the option unaffordable.
                    if (variable.valor + recursos.comidaActual < 0)
                    {
                        recursosSuficientes = false;
                    }
                    break;

                case VariableTipo.Desarrollo:
                    // Development shows a good or bad icon by sign; a zero value counts as bad.
                    str.Append((variable.valor > 0) ? Idiomas.bienIcono : Idiomas.malIcono);
                    break;

                case VariableTipo.Dinero:
                    str.Append(Idiomas.dineroIcono);

                    if (variable.valor + recursos.dineroActual < 0)
                    {
                        recursosSuficientes = false;
                    }
                    break;

                case VariableTipo.Contaminada:
                    str.Append(Idiomas.contaminadaIcono);

                    break;
                case VariableTipo.Limpia:
                    str.Append(Idiomas.limpiaIcono);

                    if (variable.valor + recursos.aguaActual < 0)
                    {
                        recursosSuficientes = false;
                    }
                    break;
                case VariableTipo.Potable:
                    str.Append(Idiomas.potableIcono);

                    if (variable.valor + recursos.aguaPotableActual < 0)
                    {
                        recursosSuficientes = false;
                    }
                    break;

                    case VariableTipo.Poblacion:
                    str.Append(Idiomas.conHogarIcono);
                    break;
                case VariableTipo.Crisis:
                    str.Append(Idiomas.crisisIcono);
                    break;
            }

            // The button and colours are updated for every counted variable, so the final state
            // covers all checks made.
            if (recursosSuficientes == true)
            {
                botonOpcion.interactable = true;
                text.color = Color.white;
                recompensaText.color = Color.white;
            }
            else
            {
                botonOpcion.interactable = false;
                text.color = colorNoSuficiente;
                recompensaText.color = colorNoSuficiente;
            }

            switch (variable.valorTipo)
            {
                case ValorTipo.Porcentaje:
                    if (variable.porcentaje >= 0)
                    {
                        str.Append("+");
                    }
                    str.Append($"{variable.porcentaje}%");
                    break;

                // Text values are shown only for Otra variables, localized when the text is a
                // known key.
                case ValorTipo.String:
                    if (variable.tipo == VariableTipo.Otra)
                    {
                        var valor = Idiomas.keysJSON.HasKey(variable.valorStr)
                            ? (string)Idiomas.keysJSON[variable.valorStr]
                            : variable.valorStr;
                        str.Append(valor);
                    }
                    break;

                case ValorTipo.Numerico:
                case ValorTipo.Parametro:
                    // A zero that comes from a parameter is not skipped and prints as +0.
                    if (variable.valor >= 0)
                    {
                        str.Append("+");
                    }
                    str.Append(variable.valor);
                    break;
            }

            first = false;
        }

        return str.ToString();
    }

    public void SeleccionarOpcion()
    {
        // Does nothing before MostrarOpcion has set a callback.
        _onClick?.Invoke(_opcion);
    }
}
