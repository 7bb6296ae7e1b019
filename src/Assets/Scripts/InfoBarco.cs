using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

//Barco de la ciudad ecologica: cuando la ciudad junta lo que necesita, su boton termina el juego
public class InfoBarco : MonoBehaviour
{
    Recursos recursosScript;

    [Header("Lo que necesita el barco")]
    public float aguaPotableNecesaria;
    public float aguaNecesaria;
    public float comidaNecesaria;
    public float dineroNecesario;

    [Header("Referencias")]
    public TextMeshProUGUI necesidades_Text;
    public GameObject botonBarco;

    void Start()
    {
        recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
    }

    //Turnos lo llama cada turno de la ciudad ecologica
    public void CheckRecursos()
    {
        necesidades_Text.text = aguaPotableNecesaria.ToString() + Idiomas.potableIcono + " " + aguaNecesaria.ToString() + Idiomas.limpiaIcono + " "
            + comidaNecesaria.ToString() + Idiomas.comidaIcono + " " + dineroNecesario.ToString() + Idiomas.dineroIcono;

        botonBarco.SetActive(recursosScript.aguaPotableActual >= aguaPotableNecesaria && recursosScript.aguaActual >= aguaNecesaria
            && recursosScript.comidaActual >= comidaNecesaria && recursosScript.dineroActual >= dineroNecesario);
    }

    //Boton del barco: final del juego
    public void TerminarJuego()
    {
        SoundManager.MusicaFondo_Off();
        SceneManager.LoadScene("Final");
    }
}
