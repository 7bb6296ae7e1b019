/*
 * Counts down the turns left in the 2020 level. Turnos calls RestarTurno once per completed turn;
 * at zero it stops the particle playback, applies it at once and calls the canvas's ir2050.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
public class Turnos2020 : MonoBehaviour
{
    UI_Canvas uiScript;
    Turnos turnosScript;
    public TextMeshProUGUI numero_Text;
    [HideInInspector]
    public int turnosRestantes = 10;
    void Awake()
    {
        uiScript = FindObjectOfType<UI_Canvas>();
        turnosScript = FindObjectOfType<Turnos>();
    }

    void Start()
    {
        turnosRestantes = 10;
        numero_Text.text = turnosRestantes.ToString();
    }

    void Update()
    {
    }
    public void RestarTurno()
    {
        // Turns are not counted while the canvas skip flag is set.
        if (!uiScript.botonPasarTurno_Skip)
        {
            turnosRestantes--;
            numero_Text.text = turnosRestantes.ToString();
            if (turnosRestantes <= 0)
            {
                turnosScript.Detener_ActivarParticulas();
                turnosScript.SkipRecursos();
                uiScript.ir2050();
            }
        }
    }
}
