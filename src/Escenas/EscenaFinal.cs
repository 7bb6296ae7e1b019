/*
 * Builds the Final scene from code. It creates the language and event-system objects and a canvas.
 * Under the canvas it adds a comic object that gets its own ScrollRect, and a FinalButtons object
 * that gets nine text children and a button.
 */
using static Construir;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// La escena Final: el cómic final se desplaza solo, los textos del final y el botón de vuelta al menú.
public static class EscenaFinal
{
    public static void Construir()
    {
        Objeto<Idiomas>("Idiomas");
        Objeto<EventSystem>("EventSystem");
        var canvas = Objeto<Canvas>("Canvas").transform;
        var comic = Objeto<FinalComicScroll>("FinalComic", canvas);
        // The ScrollRect goes on the comic's own object, and scrollR keeps the reference to it.
        comic.scrollR = comic.gameObject.AddComponent<ScrollRect>();
        var textos = Objeto<FinalButtons>("FinalTextos", canvas);
        var t = textos.transform;
        textos.texto_1 = Texto("Texto_1", t); textos.texto_2 = Texto("Texto_2", t); textos.texto_3 = Texto("Texto_3", t);
        textos.texto_4 = Texto("Texto_4", t); textos.texto_5 = Texto("Texto_5", t); textos.texto_6 = Texto("Texto_6", t);
        textos.texto_7 = Texto("Texto_7", t); textos.texto_8 = Texto("Texto_8", t); textos.texto_9 = Texto("Texto_9", t);
        // The button's target is the FinalButtons component, calling the method of the same name.
        Boton("TerminarJuego_MenuPrincipal", t, textos, "TerminarJuego_MenuPrincipal");
    }
}
