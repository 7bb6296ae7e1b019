using static Construir;
using UnityEngine;

// La escena IntroComic: el cómic corre unos segundos y el fundido "CambioFade" carga el juego por su índice (2, JuegoPrimeraVez).
public static class EscenaIntro
{
    public static void Construir()
    {
        Objeto<Idiomas>("Idiomas");
        var canvas = Objeto<Canvas>("Canvas").transform;
        Objeto<UnityEngine.UI.Image>("Comic", canvas);
        var fade = Objeto<FadeEscena>("FadeEscena", canvas);
        fade.escenaCargar = 2;
        fade.tiempo = 5f;
        Animacion(fade.gameObject, "CambioFade", 1f, "CargarEscena");
    }
}
