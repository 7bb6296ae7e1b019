/*
 * Builds or loads a string of weather digits for the current level, shows the first six days as
 * icons, and applies the first day's weather to the scene, the water resources and the event
 * controller. Start picks the 2020 or 2050 generator by scene name and reads the matching
 * PlayerPrefs key. When that key is empty, it joins thirteen random 40-digit patterns.
 * CheckNumero_Iconos and ActivarDiaActual both read semanaActual_Numero, so it must be filled
 * first. Each digit from '0' to '6' selects the same index in efectosClimaticos through one of the
 * Activar_ methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine;
using TMPro;

public class Clima : MonoBehaviour
{
    private EventosControlador eventos;
    /// <summary>
    /// Holds the weather for each day as digit characters '0' to '6'. Index 0 is the current day,
    /// and indexes 0 to 5 drive the icons. A newly generated string is 520 characters long.
    /// </summary>
    [HideInInspector] public string semanaActual_Numero;
    public string numeroSemanaHoy;
    public Image[] iconosDias;
    /// <summary>
    /// Needs at least twelve entries. For digits '1' to '6', slot 0 uses indexes 2, 3, 5, 7, 9 and
    /// 11, and the other slots use 0, 1, 4, 6, 8 and 10.
    /// </summary>
    public Sprite[] iconosSprites;
    public Color colorNubeNormal, colorNubeLluvia;

    [Header("Referencias")]
    public GameObject[] efectosClimaticos;
    public Light2D luzEscena;
    public SpriteRenderer nubes;
    public TextMeshProUGUI nombreClimaUI;

    private Recursos recursosScript;
    private Dialogos dialogosScript; 

    /// <summary>
    /// Amounts from the last sunny or rainy ActivarDiaActual call; other weathers leave the
    /// previous values in place.
    /// </summary>
    [HideInInspector] public float aguaPerdida, aguaGanada;

    /// <summary>
    /// References are looked up here so they are set before Start calls ActivarDiaActual, which
    /// uses recursosScript and eventos.
    /// </summary>
    private void Awake()
    {
        recursosScript = FindObjectOfType<Recursos>();
        eventos = FindObjectOfType<EventosControlador>();
        dialogosScript = FindObjectOfType<Dialogos>();
    }
    void Start()
    {
        if(GameController.escenaActual.name == "Nivel2020")
        {
            // An empty stored string means this level has no week yet, so a new one is generated;
            // otherwise the stored string is reused as it is.
            if(PlayerPrefs.GetString("semanaNumero2020") == "")
            {          
                // Every 2020 pattern starts with '0', so a freshly generated 2020 week always
                // begins on a normal day.
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                semanaActual_Numero += GetNumero_2020();
                print("Crea semana 2020 : " + semanaActual_Numero + " primer numero es " + semanaActual_Numero[0].ToString());
            }
            else
            {
                semanaActual_Numero = PlayerPrefs.GetString("semanaNumero2020");
                print("Load Semana 2020 ");
            }
        }
        else
        {
            if(PlayerPrefs.GetString("semanaNumero2050") == "")
            {
                // Same as the 2020 branch but with the 2050 patterns, whose first blocks also
                // start with '0'.
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                semanaActual_Numero += GetNumero_2050();
                print("Crea semana 2050 : " + semanaActual_Numero + " primer numero es " + semanaActual_Numero[0].ToString());
            }
            else
            {
                semanaActual_Numero = PlayerPrefs.GetString("semanaNumero2050");
                print("Load Semana  2050");
            }
        }
        // Icons are set first, then the current day's effects; both require the string above to
        // have at least six characters.
        CheckNumero_Iconos();
        ActivarDiaActual();
    }

    void Update()
    {
        
    }
    /// <summary>
    /// Refreshes the six icons from the first six digits; call it again after semanaActual_Numero
    /// changes.
    /// </summary>
    public void CheckNumero_Iconos()
    {
        CambiarSprite_Posicion(0);
        CambiarSprite_Posicion(1);
        CambiarSprite_Posicion(2);
        CambiarSprite_Posicion(3);
        CambiarSprite_Posicion(4);
        CambiarSprite_Posicion(5);
    }
    /// <summary>
    /// Maps one digit to icon slot numero. '0' hides the icon, '1' to '6' set a sprite and show it,
    /// and any other character leaves the slot unchanged. Example: '3' in slot 0 gives
    /// iconosSprites[5], and in slot 2 gives iconosSprites[4].
    /// </summary>
    private void CambiarSprite_Posicion(int numero)
    {
        if(semanaActual_Numero[numero] == '0')
        {
            iconosDias[numero].enabled = false;
        }
        else if(semanaActual_Numero[numero] == '1')
        {
            if(numero == 0)
            {
                iconosDias[numero].sprite = iconosSprites[2];
            }
            else
            {
                iconosDias[numero].sprite = iconosSprites[0];
            }
            iconosDias[numero].enabled = true;
        }
        else if(semanaActual_Numero[numero] == '2')
        {
            if(numero == 0)
            {
                iconosDias[numero].sprite = iconosSprites[3];
            }
            else
            {
                iconosDias[numero].sprite = iconosSprites[1];
            }
            iconosDias[numero].enabled = true;
        }
        else if(semanaActual_Numero[numero] == '3')
        {
            if(numero == 0)
            {
                iconosDias[numero].sprite = iconosSprites[5];
            }
            else
            {
                iconosDias[numero].sprite = iconosSprites[4];
            }
            iconosDias[numero].enabled = true;
        }
        else if(semanaActual_Numero[numero] == '4')
        {
            if(numero == 0)
            {
                iconosDias[numero].sprite = iconosSprites[7];
            }
            else
            {
                iconosDias[numero].sprite = iconosSprites[6];
            }
            iconosDias[numero].enabled = true;
        }
        else if(semanaActual_Numero[numero] == '5')
        {
            if(numero == 0)
            {
                iconosDias[numero].sprite = iconosSprites[9];
            }
            else
            {
                iconosDias[numero].sprite = iconosSprites[8];
            }
            iconosDias[numero].enabled = true;
        }
        else if(semanaActual_Numero[numero] == '6')
        {
            if(numero == 0)
            {
                iconosDias[numero].sprite = iconosSprites[11];
            }
            else
            {
                iconosDias[numero].sprite = iconosSprites[10];
            }
            iconosDias[numero].enabled = true;
        }
    }

    /// <summary>
    /// Applies only the digit at index 0. The ifs cannot both match because they test the same
    /// character, and a digit outside '0' to '6' changes nothing. Only sunny and rainy days change
    /// water here; the others switch visuals and force their event.
    /// </summary>
    public void ActivarDiaActual()
    {
        // ACTIVAR EN EL ORDEN DE ICONOS DE CLIMA
        if(semanaActual_Numero[0] == '0')
        {
            Activar_Normal();
        }
        if(semanaActual_Numero[0] == '1')
        {
            Activar_Soleado();
            aguaPerdida = 100f;
            // With the upgrade at index 3, the loss is halved: 100 * 50 / 100 = 50.
            if(recursosScript.mejoraComprada[3]) // mejora Aire Acondicionado
            {
                aguaPerdida = aguaPerdida * 50f / 100f;
            }
            // No clamping is applied in this method.
            recursosScript.aguaContaminadaActual -= 300f;
            recursosScript.aguaActual -= aguaPerdida;
            recursosScript.agua_enNubes += 400f;

            eventos.ForzarEvento_Soleado();
        }
        if(semanaActual_Numero[0] == '2')
        {
            Activar_Luvia();
            aguaGanada = 400f;
            // The upgrade at index 2 raises the gain from 400 to 900.
            if(recursosScript.mejoraComprada[2]) // mejora zanja
            {
                aguaGanada += 500f;
            }
            
            
            recursosScript.aguaActual += aguaGanada;

            
            eventos.ForzarEvento_Lluvia();
        }
        if(semanaActual_Numero[0] == '3')
        {
            Activar_Nieve();
            eventos.ForzarEvento_Nieve();
        }
        if(semanaActual_Numero[0] == '4')
        {
            Activar_Arena();
            eventos.ForzarEvento_Arena();
        }
        if(semanaActual_Numero[0] == '5')
        {
            Activar_Smog();
            eventos.ForzarEvento_Smog();
        }
        if(semanaActual_Numero[0] == '6')
        {
            Activar_Terremoto();
            eventos.ForzarEvento_Terremoto();
        }
    }    

    /// <summary>
    /// Waits for the end of the current frame, so this intensity is written after anything set
    /// earlier in that frame.
    /// </summary>
    IEnumerator CambiarLuz()
    {
        yield return new WaitForEndOfFrame();
        luzEscena.intensity = 0.7f;
    }
    /// <summary>
    /// Each Activar_ method first turns every effect off so only the chosen one stays active, then
    /// sets clouds, light and the localized name. Normal uses colorNubeNormal and light 1.
    /// </summary>
    public void Activar_Normal()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[0].SetActive(true);
        nubes.gameObject.SetActive(true);
        nubes.color = colorNubeNormal;
        luzEscena.intensity = 1f;
        nombreClimaUI.text = Idiomas.keysJSON["diaNormal"];
    }
    /// <summary>
    /// Sunny hides the clouds and uses 1.2, the brightest light these methods set.
    /// </summary>
    public void Activar_Soleado()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[1].SetActive(true);
        nubes.gameObject.SetActive(false);
        luzEscena.intensity = 1.2f;
        nombreClimaUI.text = Idiomas.keysJSON["soleado"];
    }
    /// <summary>
    /// Rain uses the rain cloud color and the dimmest light, 0.7.
    /// </summary>
    public void Activar_Luvia()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[2].SetActive(true);
        nubes.gameObject.SetActive(true);
        nubes.color = colorNubeLluvia;
        luzEscena.intensity = 0.7f;
        nombreClimaUI.text = Idiomas.keysJSON["lluvia"];
    }
    public void Activar_Nieve()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[3].SetActive(true);
        nubes.gameObject.SetActive(true);
        nubes.color = colorNubeNormal;
        luzEscena.intensity = 0.8f;
        nombreClimaUI.text = Idiomas.keysJSON["nieve"];
    }
    public void Activar_Arena()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[4].SetActive(true);
        nubes.gameObject.SetActive(false);
        luzEscena.intensity = 0.8f;
        nombreClimaUI.text = Idiomas.keysJSON["arena"];
    }
    public void Activar_Smog()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[5].SetActive(true);
        nubes.gameObject.SetActive(false);
        luzEscena.intensity = 1f;
        nombreClimaUI.text = Idiomas.keysJSON["smog"];
    }
    public void Activar_Terremoto()
    {
        foreach(GameObject go in efectosClimaticos)
        {
            go.SetActive(false);
        }
        efectosClimaticos[6].SetActive(true);
        nubes.gameObject.SetActive(true);
        nubes.color = colorNubeNormal;
        luzEscena.intensity = 0.8f;
        nombreClimaUI.text = Idiomas.keysJSON["terremoto"];
    }
    public void Sequia()
    {
        dialogosScript.ActivarAsistente(9, 1f);
        semanaActual_Numero = semanaActual_Numero.Insert(0, "01111111111");
        semanaActual_Numero = PlayerPrefs.GetString("semanaNumero2050");
    }

    /// <summary>
    /// Returns 40 digits from four 10-digit blocks. Each block is chosen by Random.Range(0,2),
    /// which returns 0 or 1 because the int upper bound is exclusive. These blocks contain only 0,
    /// 1, 2, 4 and 6. Example: picks 1, 0, 0, 1 give "0000202011" + "0144110222" + "0220020222" +
    /// "1001106110".
    /// </summary>
    private string GetNumero_2050()
    {
        string numero = "";
        int valor1 = Random.Range(0,2);
        if(valor1 == 0)
        {
            numero = "0000101202";
        }
        if(valor1 == 1)
        {
            numero = "0000202011";
        }

        int valor2 = Random.Range(0,2);
        if(valor2 == 0)
        {
            numero += "0144110222";
        }
        if(valor2 == 1)
        {
            // Numeric literals give the same ten digits through ToString because none starts with
            // 0; this one exceeds the int range, so it is a long literal.
            numero += 2200201441.ToString();
        }

        int valor3 = Random.Range(0,2);
        if(valor3 == 0)
        {
            numero += "0220020222";
        }
        if(valor3 == 1)
        {
            numero += 2022200220.ToString();
        }

        int valor4 = Random.Range(0,2);
        if(valor4 == 0)
        {
            numero += 1110610001.ToString();
        }
        if(valor4 == 1)
        {
            numero += 1001106110.ToString();
        }
        return numero;
    }
    /// <summary>
    /// Same construction as GetNumero_2050 with other blocks, which contain only the digits 0, 1,
    /// 2, 3 and 5.
    /// </summary>
    private string GetNumero_2020()
    {
        string numero = "";
        int valor1 = Random.Range(0,2);
        if(valor1 == 0)
        {
            numero = "0050100052";
        }
        if(valor1 == 1)
        {
            numero = "0500205010";
        }

        int valor2 = Random.Range(0,2);
        if(valor2 == 0)
        {
            numero += "0101033022";
        }
        if(valor2 == 1)
        {
            numero += 2203201300.ToString();
        }

        int valor3 = Random.Range(0,2);
        if(valor3 == 0)
        {
            numero += "0220550222";
        }
        if(valor3 == 1)
        {
            numero += 2022033220.ToString();
        }

        int valor4 = Random.Range(0,2);
        if(valor4 == 0)
        {
            numero += 1105501001.ToString();
        }
        if(valor4 == 1)
        {
            numero += 1001100110.ToString();
        }
        return numero;
    }
}
