using UnityEngine.SceneManagement;

// La lista de escenas de la build, en su orden (FadeEscena de IntroComic carga la siguiente por su índice).
public static class Escenas
{
    public static void Registrar()
    {
        SceneManager.AddToBuild("MenuPrincipal", EscenaMenu.Construir);
        SceneManager.AddToBuild("IntroComic", EscenaIntro.Construir);
        SceneManager.AddToBuild("JuegoPrimeraVez", () => EscenaCiudad.Construir(false));
        SceneManager.AddToBuild("NivelJuego", () => EscenaCiudad.Construir(false));
        SceneManager.AddToBuild("Nivel2020", () => EscenaCiudad.Construir(true));
        SceneManager.AddToBuild("Final", EscenaFinal.Construir);
    }
}
