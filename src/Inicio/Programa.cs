using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// El inicio del juego: registra las escenas en el orden de la build, carga el menú principal y juega las órdenes
// que llegan por la entrada estándar (una por línea; también de un archivo o una tubería).
public static class Programa
{
    public static void Main(string[] args)
    {
        Escenas.Registrar();
        SceneManager.LoadScene("MenuPrincipal");
        EngineLoop.Run(1f);
        var jugador = new Jugador();
        Console.Write(Jugador.Registro());
        Console.Write(Jugador.Pantalla());
        string linea;
        while (!Application.quitRequested && (linea = Console.ReadLine()) != null)
        {
            Console.WriteLine("» " + linea);
            Console.Write(jugador.Ejecutar(linea));
        }
    }
}
