// Las cifras del equilibrio del juego que se perdieron con los archivos de escena: aquí, en un solo sitio, unas
// sencillas que dejan funcionar las reglas (agua por encima de la alerta de 3000 al empezar, opinión 50, costes que
// los primeros turnos pueden pagar). Los constructores de escena las ponen en los campos del inspector.
public static class Balance
{
    // ---- Núcleo: recursos iniciales, turnos, HUD ----

    // ---- Edificios: cifras de cada edificio (el consumo es negativo, como en el inspector) ----

    // ---- Sistemas: eventos, clima, tienda, mejoras ----
}
