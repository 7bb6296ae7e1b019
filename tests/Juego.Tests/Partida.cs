using System.IO;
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
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "ciudad-prueba-" + Path.GetRandomFileName() + ".json");
        Escenas.Registrar();
        return Cargar(escena, segundos);
    }

    // Carga otra escena en la misma partida (las preferencias siguen).
    public static Jugador Cargar(string escena, float segundos = 1f)
    {
        SceneManager.LoadScene(escena);
        EngineLoop.Run(segundos);
        return new Jugador();
    }

    public static T Buscar<T>() where T : Object => Object.FindObjectOfType<T>();

    public static void SinExcepciones() => Assert.Empty(EngineLoop.Exceptions);
}
