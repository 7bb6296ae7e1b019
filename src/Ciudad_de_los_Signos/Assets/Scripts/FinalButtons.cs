/*
 * Fills the ending screen's nine texts from the loaded language table under keys finalTexto_1 to
 * finalTexto_9 and records juegoTerminado as 1 in PlayerPrefs when it starts.
 * TerminarJuego_MenuPrincipal sets dataGuardada to 0 and loads the MenuPrincipal scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalButtons : MonoBehaviour
{
    public TextMeshProUGUI texto_1;
    public TextMeshProUGUI texto_2;
    public TextMeshProUGUI texto_3;
    public TextMeshProUGUI texto_4;
    public TextMeshProUGUI texto_5;
    public TextMeshProUGUI texto_6;
    public TextMeshProUGUI texto_7;
    public TextMeshProUGUI texto_8;
    public TextMeshProUGUI texto_9;

    private void Start()
    {
        PlayerPrefs.SetInt("juegoTerminado", 1);
        ActivarTextos();
    }

    void ActivarTextos()
    {
        // The casts expect each key to exist in Idiomas.keysJSON as a string entry.
        texto_1.text = (string)Idiomas.keysJSON["finalTexto_1"];
        texto_2.text = (string)Idiomas.keysJSON["finalTexto_2"];
        texto_3.text = (string)Idiomas.keysJSON["finalTexto_3"];
        texto_4.text = (string)Idiomas.keysJSON["finalTexto_4"];
        texto_5.text = (string)Idiomas.keysJSON["finalTexto_5"];
        texto_6.text = (string)Idiomas.keysJSON["finalTexto_6"];
        texto_7.text = (string)Idiomas.keysJSON["finalTexto_7"];
        texto_8.text = (string)Idiomas.keysJSON["finalTexto_8"];
        texto_9.text = (string)Idiomas.keysJSON["finalTexto_9"];
    }

    public void TerminarJuego_MenuPrincipal()
    {
        print("GameOver");
        PlayerPrefs.SetInt("dataGuardada", 0);

        SceneManager.LoadScene("MenuPrincipal");
    }
}
