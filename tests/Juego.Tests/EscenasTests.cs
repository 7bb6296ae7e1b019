/*
 * Starts a fresh game, then loads each scene in turn for three engine-seconds, checking it became
 * the active scene and raised no engine exceptions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EscenasTests
{
    [Fact]
    public void CadaEscenaCargaYCorreSinExcepciones()
    {
        Partida.Iniciar();
        foreach (var escena in new[] { "MenuPrincipal", "IntroComic", "JuegoPrimeraVez", "NivelJuego", "Nivel2020", "Final" })
        {
            Partida.Cargar(escena, 3f);
            Assert.Equal(escena, SceneManager.GetActiveScene().name);
            Partida.SinExcepciones();
        }
    }
}
