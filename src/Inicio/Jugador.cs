using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.UI;

// El jugador de consola: lee una orden por línea, la hace como un usuario la haría en Unity, deja correr el juego
// un momento y cuenta lo que el juego registró.
public class Jugador
{
    /// <summary>
    /// In seconds, run after every command, including unknown ones.
    /// </summary>
    public const float PausaTrasOrden = 0.5f;

    // Hace una orden y devuelve lo que hay que mostrar.
    public string Ejecutar(string linea)
    {
        // At most two parts, so the argument keeps its inner spaces ("Cartel/Comprar 2"). A blank
        // line returns "" with no pause and no log.
        var partes = linea.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0) return "";
        string arg = partes.Length > 1 ? partes[1].Trim() : "";
        var salida = new StringBuilder();
        switch (partes[0].ToLowerInvariant())
        {
            case "pantalla": salida.Append(Pantalla()); break;
            case "clic": salida.AppendLine(Clic(arg)); break;
            case "tocar": salida.AppendLine(Tocar(arg)); break;
            case "deslizar": salida.AppendLine(Deslizar(arg)); break;
            case "encima": salida.AppendLine(Encima(arg)); break;
            case "tecla":
                // Matching ignores case. Enum.TryParse also accepts a number, even one that names
                // no KeyCode.
                if (Enum.TryParse(arg, true, out KeyCode tecla)) Input.Press(tecla);
                else salida.AppendLine("No conozco la tecla " + arg);
                break;
            case "raton": Input.Press(KeyCode.Mouse0); break;
            case "mando": salida.AppendLine(Mando(arg)); break;
            case "esperar":
                // The invariant culture means "0.5" is read the same everywhere. A missing or bad
                // value waits 1 second.
                EngineLoop.Run(float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 1f);
                break;
            case "salir": Application.Quit(); break;
            default: salida.AppendLine("Órdenes: pantalla, clic <botón>, tocar <objeto>, deslizar <barra> <valor>, encima [objeto], tecla <KeyCode>, raton, mando [a | palanca x y], esperar <segundos>, salir"); break;
        }
        // Skipped once a quit has been requested.
        if (!Application.quitRequested) EngineLoop.Run(PausaTrasOrden);
        salida.Append(Registro());
        return salida.ToString();
    }

    // Lo que el juego registró desde la última vez (Debug.Log, print, excepciones).
    public static string Registro()
    {
        var sb = new StringBuilder();
        // Lines over 300 characters are cut to 300 plus an ellipsis. The log is cleared
        // afterwards, so each call only reports new lines.
        foreach (var l in EngineLoop.Log) sb.AppendLine("  > " + (l.Length > 300 ? l.Substring(0, 300) + " …" : l));
        EngineLoop.Log.Clear();
        return sb.ToString();
    }

    // Los textos y botones activos de la escena.
    public static string Pantalla()
    {
        var sb = new StringBuilder("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==\n");
        // FindObjectsOfType only returns active objects, and disabled components are filtered out
        // as well.
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
            sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
        var botones = UnityEngine.Object.FindObjectsOfType<Selectable>().Where(b => b.enabled)
            .Select(b => b.name + (b is Toggle t ? (t.isOn ? " [x]" : " [ ]") : b is Slider s ? " = " + s.value.ToString(CultureInfo.InvariantCulture) : "")
                + (b.interactable ? "" : " (desactivado)"));
        sb.AppendLine("  [botones] " + string.Join(", ", botones));
        // Selectables are left out because they are listed under [botones]. Mouse handlers are
        // found by method name, including non-public ones. Distinct merges several components on
        // one object, and also merges different objects that share a name.
        var objetos = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(SeTocan).Select(m => m.name).Distinct();
        sb.AppendLine("  [objetos] " + string.Join(", ", objetos));
        return sb.ToString();
    }

    // Los objetos del mundo que atienden al clic del ratón.
    static bool SeTocan(MonoBehaviour m) => (m is IPointerClickHandler && m is not Selectable) || new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }
        .Any(n => m.GetType().GetMethod(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null);

    // La ruta de un objeto en la jerarquía ("Padre/Hijo").
    static string Ruta(Transform t) => t.parent == null ? t.name : Ruta(t.parent) + "/" + t.name;

    // Un clic de ratón sobre el botón de ese nombre (o de esa ruta, "Cartel/Comprar", y el número del que se quiere
    // si hay varios iguales: "Cartel/Comprar 2"): lo selecciona y, si está activo e interactuable, lo pulsa.
    public static string Clic(string nombre)
    {
        // "Cartel/Comprar 2" picks the second match. A number of 0 or less skips nothing and picks
        // the first.
        var partes = nombre.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int numero = partes.Length == 2 && int.TryParse(partes[1], out var n) ? n : 1;
        nombre = partes.Length > 0 ? partes[0] : "";
        // Matching the end of the path means "Cartel/Comprar" finds
        // "Canvas/Tienda/Cartel/Comprar". The case-insensitive fallback ignores the number and
        // takes the first match.
        var boton = UnityEngine.Object.FindObjectsOfType<Selectable>().Where(b => b.name == nombre || Ruta(b.transform).EndsWith("/" + nombre)).Skip(numero - 1).FirstOrDefault()
            ?? UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(b => b.name.Equals(nombre, StringComparison.OrdinalIgnoreCase));
        if (boton == null) return "No hay ningún botón activo llamado " + nombre;
        var datos = new PointerEventData(EventSystem.current);
        // Pointer-down and click are sent even when the target is not interactable. Button ignores
        // the click in that case, and the message reports it.
        ExecuteEvents.Execute(boton.gameObject, datos, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(boton.gameObject, datos, ExecuteEvents.pointerClickHandler);
        return boton.IsInteractable() ? "" : nombre + " no se puede pulsar";
    }

    // Arrastrar con el ratón una barra (volumen, desplazamiento de la tienda) hasta ese valor.
    public static string Deslizar(string arg)
    {
        var partes = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // partes.Length == 2 is checked inside the search, so partes[1] is only read when a bar
        // was found.
        var barra = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(b => partes.Length == 2 && b.name == partes[0] && (b is Slider || b is Scrollbar));
        if (barra == null || !float.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var valor))
            return "Uso: deslizar <barra activa> <valor>";
        if (!barra.IsActive() || !barra.IsInteractable()) return partes[0] + " no se puede mover";
        // The value is set directly, which fires the slider or scrollbar's change event.
        Input.Press(KeyCode.Mouse0);
        if (barra is Slider slider) slider.value = valor; else ((Scrollbar)barra).value = valor;
        return "";
    }

    // El ratón se queda encima de un objeto (OnMouseOver cada frame) hasta "encima" sin objeto u otro (OnMouseExit);
    // el puntero entra y sale también para su EventTrigger.
    static GameObject debajo;
    /// <summary>
    /// Only one object is hovered at a time: the previous one always gets its exit first.
    /// </summary>
    static string Encima(string nombre)
    {
        if (debajo != null)
        {
            debajo.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            ExecuteEvents.Execute(debajo, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
        }
        // Removed before it is added again, so Sobrevolar is never subscribed twice. Removing a
        // handler that was never added does nothing.
        EngineLoop.BeforeUpdate -= Sobrevolar;
        // GameObject.Find only sees active objects.
        debajo = nombre == "" ? null : GameObject.Find(nombre);
        if (debajo == null) return nombre == "" ? "" : "No hay ningún objeto activo llamado " + nombre;
        debajo.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        ExecuteEvents.Execute(debajo, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        EngineLoop.BeforeUpdate += Sobrevolar;
        return "";
    }
    static void Sobrevolar()
    {
        if (debajo != null) debajo.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
    }

    // Un clic de ratón sobre un objeto del mundo (áreas de edificios, lugares de eventos, partículas).
    public static string Tocar(string nombre)
    {
        var go = GameObject.Find(nombre);
        if (go == null) return "No hay ningún objeto activo llamado " + nombre;
        // Sent in the order Unity sends them for a click. Objects without a handler are skipped
        // silently.
        go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        return "";
    }

    // "mando" conecta un mando; "mando a" pulsa su botón A; "mando palanca x y" inclina su palanca izquierda.
    static string Mando(string arg)
    {
        var mando = Gamepad.Conectar();
        var partes = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // "a" matches in any case, but "palanca" must be lowercase. Any other argument, or none,
        // only connects the gamepad.
        if (arg.Equals("a", StringComparison.OrdinalIgnoreCase)) mando.aButton.Pulsar();
        else if (partes.Length == 3 && partes[0] == "palanca")
        {
            if (!float.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                || !float.TryParse(partes[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                return "Uso: mando palanca <x> <y>";
            InputState.Change(mando.leftStick, new Vector2(x, y));
        }
        return "";
    }
}
