using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// El motor sustituto es uno solo por proceso: las pruebas corren una tras otra.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Una partida desde cero, como la empieza el programa: escenas registradas, preferencias en un archivo temporal.
public static class Partida
{
    public static Jugador Iniciar(string escena = "MenuPrincipal", float segundos = 1f)
    {
        EngineLoop.Reset();
        ValoresDeArranque();
        // A random file per test, so no test reads another's preferences.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "ciudad-prueba-" + Path.GetRandomFileName() + ".json");
        // Scenes are registered after the reset, which clears them.
        Escenas.Registrar();
        return Cargar(escena, segundos);
    }

    // Como al arrancar el programa de nuevo: los campos estáticos del juego (Edificios.click, GameController...)
    // vuelven al valor que tenían al empezar el proceso, que otra prueba pudo dejar cambiado.
    static readonly (FieldInfo campo, object valor)[] arranque = typeof(Jugador).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    static void ValoresDeArranque()
    {
        // Open generic types are skipped because their statics can't be read; literal and readonly
        // fields can't be set.
        foreach (var (campo, valor) in arranque) campo.SetValue(null, valor);
    }

    // Carga otra escena en la misma partida (las preferencias siguen).
    public static Jugador Cargar(string escena, float segundos = 1f)
    {
        SceneManager.LoadScene(escena);
        EngineLoop.Run(segundos);
        return new Jugador();
    }

    /// <summary>
    /// Returns null when no object of that type is found.
    /// </summary>
    public static T Buscar<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static void SinExcepciones() => Assert.Empty(EngineLoop.Exceptions);
}
