using UnityEngine;

// Las escenas de la ciudad: JuegoPrimeraVez y NivelJuego (2050) y Nivel2020 comparten este constructor.
// Cada parte está en su archivo: núcleo y HUD, edificios, y los sistemas (eventos, clima, tienda, mejoras, efectos).
// Primero se construyen todas las partes; después cada una conecta lo que necesita de las otras.
public partial class EscenaCiudad
{
    public readonly bool es2020;
    public Transform mundo;   // raíz de los objetos del mundo (edificios, áreas, lugares de eventos)
    public Transform canvas;  // raíz de la UI (el HUD y las ventanas), con tag UI_Canvas

    EscenaCiudad(bool es2020) { this.es2020 = es2020; }

    public static void Construir(bool es2020)
    {
        var escena = new EscenaCiudad(es2020);
        escena.mundo = global::Construir.Objeto("Mundo").transform;
        escena.ConstruirNucleo();
        escena.ConstruirEdificios();
        escena.ConstruirSistemas();
        escena.ConectarNucleo();
        escena.ConectarEdificios();
        escena.ConectarSistemas();
    }
}
