/*
 * Tracks the crisis-awareness bar of the Ixlelix building and pays rewards at fixed thresholds. A
 * one-second delayed check first restores completed stages from PlayerPrefs and then evaluates the
 * current crisis value. Stages saved earlier therefore get their marks back without paying their
 * rewards again. Each newly reached stage is saved and marked, and it may add scientists or water,
 * unlock the labs and open a milestone window.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EdificioIxlelix : Edificios
{
    Recursos recursos;
    ObjetivosManager objetivos;
    UI_Canvas canvasScript;
    [SerializeField] Image imagenBarraConciencia;
    public GameObject[] checksEtapas;
    public bool[] etapasCompletadas;
    public Sprite marcaRecompensa_Completada;
    public Sprite flechaRecompensa_Completada;
    public GameObject newCientifico_Visual;
    public GameObject recompensaVentana;
    VentanaCambiosCiudad ventanaCambios;

    public TextMeshProUGUI titulo_Hito1;
    public TextMeshProUGUI titulo_Hito2;
    public TextMeshProUGUI titulo_Hito3;
    public TextMeshProUGUI desc_Hito1;
    public TextMeshProUGUI desc_Hito2;
    public TextMeshProUGUI desc_Hito3;

    void Awake()
    {
        recursos = FindObjectOfType<Recursos>();
        objetivos = FindObjectOfType<ObjetivosManager>();
        canvasScript = FindObjectOfType<UI_Canvas>();
        ventanaCambios = FindObjectOfType<VentanaCambiosCiudad>();
    }

    void Start()
    {
        // CheckCompletados must run before CheckConciencia; otherwise saved stages would be
        // treated as new and rewarded twice.
        Invoke("IniciarChecks", 1);
        // Milestone labels are filled from localization keys only in the Nivel2020 scene.
        if (GameController.escenaActual.name == "Nivel2020") {
            TextosHitos();
        }
    }

    void IniciarChecks()
    {
        CheckCompletados();
        CheckConciencia();
    }
    public override void AbrirVentana() {
        base.AbrirVentana();
        SingletonController<TutorialTooltipController>.Instance?.Show("Desbloquear_Cientifico", 0.5f);
    }
    void Update()
    {

        if (ventanaEdificio.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                CerrarEdificio();
            }
        }
    }

    void TextosHitos() {
        titulo_Hito1.text = (string)Idiomas.keysJSON["Ixlelix_Milestone_Wefftec_title"];
        desc_Hito1.text = (string)Idiomas.keysJSON["Ixlelix_Milestone_Wefftec"];

        titulo_Hito2.text = (string)Idiomas.keysJSON["Ixlelix_Milestone_Book_title"];
        desc_Hito2.text = (string)Idiomas.keysJSON["Ixlelix_Milestone_Book"];

        titulo_Hito3.text = (string)Idiomas.keysJSON["Ixlelix_Milestone_Film_title"];
        desc_Hito3.text = (string)Idiomas.keysJSON["Ixlelix_Milestone_Film"];

    }

    /// <summary>
    /// The bar is full at 150, the last threshold. Stages 0 to 6 unlock every 25 points and are
    /// checked in ascending order. A jump from 0 to 60 completes stages 0, 1 and 2 in one call,
    /// each with its own rewards.
    /// </summary>
    public void CheckConciencia()
    {
        //IMAGEN BARRA//
        
        imagenBarraConciencia.fillAmount = recursos.crisisActual / 150;
        // IMAGEN BARRA//

        //1era Etapa
        CheckCondicion_Completado(0, 0);
        CheckCondicion_Completado(1, 25);
        //2da etapa
        CheckCondicion_Completado(2, 50);
        CheckCondicion_Completado(3, 75);
        //3era etapa
        CheckCondicion_Completado(4, 100);
        CheckCondicion_Completado(5, 125);
        CheckCondicion_Completado(6, 150);
    }

    /// <summary>
    /// Completes a stage once: the etapasCompletadas flag blocks repeats, and the "etapa" key plus
    /// the index keeps it across sessions. Stage 0 carries no reward. Stages 2, 4 and 6 add three
    /// scientists. Stages 3, 5 and 6 add 2000, 3000 and 5000 water and open a milestone window
    /// after a delay.
    /// </summary>
    void CheckCondicion_Completado(int valor, float condicionValor)
    {
        if (etapasCompletadas[valor] == false && recursos.crisisActual >= condicionValor)
        {
            etapasCompletadas[valor] = true;
            ActivarMarca(valor);
            PlayerPrefs.SetInt("etapa" + valor.ToString(), 1);

            if (valor == 1)
            {
                // Stage 1 ends objective 20 and starts objective 13 unless objective 11 is active.
                // It also adds one scientist, unlocks the labs button and adds 1000 water.
                objetivos.TerminarObjetivoActivo(20, 0.3f);

                if (!objetivos.checkActivo(11))
                    objetivos.ActivarObjetivo(13, 2);

                print(" (etapa1)Evitar la crisis Completada");
                recursos.poblacionCientifica += 1;
                newCientifico_Visual.SetActive(true);

                // aca se activa el laboratorio.
                PlayerPrefs.SetInt("labs", 1);
                canvasScript.ActivarBoton_MejorasLabs(true);
                StartCoroutine(ActivarVentanaCambios(1));
                recursos.aguaActual += 1000;

            }
            //2
            if (valor == 2)
            {
                recursos.poblacionCientifica += 3;
                newCientifico_Visual.SetActive(true);
            }
            //3
            if (valor == 3)
            {
                StartCoroutine(ActivarVentanaCambios(3));
                recursos.aguaActual += 2000;

            }
            //4
            if (valor == 4)
            {
                recursos.poblacionCientifica += 3;
                newCientifico_Visual.SetActive(true);
            }
            if (valor == 5)
            {
                StartCoroutine(ActivarVentanaCambios(5));
                recursos.aguaActual += 3000;

            }
            if (valor == 6)
            {
                recursos.poblacionCientifica += 3;
                newCientifico_Visual.SetActive(true);
                StartCoroutine(ActivarVentanaCambios(6));
                recursos.aguaActual += 5000;
            }
        }
    }

    /// <summary>
    /// Restores the marks of stages saved as 1, without rewards. checksEtapas needs at least as
    /// many entries as etapasCompletadas.
    /// </summary>
    void CheckCompletados()
    {
        for (int i = 0; i < etapasCompletadas.Length; i++)
        {
            if (PlayerPrefs.GetInt("etapa" + i.ToString()) == 1)
            {
                etapasCompletadas[i] = true;
                ActivarMarca(i);
            }
        }
    }

    /// <summary>
    /// Waits one second, then passes the window the title and text keys and the same water amount
    /// CheckCondicion_Completado added. recompensaVentana is shown for any value, including ones
    /// with no case.
    /// </summary>
    IEnumerator ActivarVentanaCambios(int hito)
    {
        yield return new WaitForSeconds(1);
        switch (hito)
        {
            case 1:
                ventanaCambios.ActivarVentana_HitoIxlelix("Ixlelix_Milestone_Wefftec_title", "Ixlelix_Milestone_Wefftec", 1000);
                break;
            case 3:
                ventanaCambios.ActivarVentana_HitoIxlelix("Ixlelix_Milestone_Book_title", "Ixlelix_Milestone_Book", 2000);
                break;
            case 5:
                ventanaCambios.ActivarVentana_HitoIxlelix("Ixlelix_Milestone_Film_title", "Ixlelix_Milestone_Film", 3000);
                break;
            case 6:
                ventanaCambios.ActivarVentana_HitoIxlelix("Ixlelix_Hito_logrado", "Ixlelix_Barra_completa", 5000);
                break;
        }
        recompensaVentana.SetActive(true);
    }
    /// <summary>
    /// Swaps in the completed box and arrow sprites; stage 1 has a second arrow child, "Flecha2".
    /// </summary>
    void ActivarMarca(int valor)
    {
        checksEtapas[valor].GetComponent<Image>().sprite = marcaRecompensa_Completada;
        checksEtapas[valor].gameObject.transform.Find("Flecha").GetComponent<Image>().sprite = flechaRecompensa_Completada;
        if (valor == 1)
            checksEtapas[valor].gameObject.transform.Find("Flecha2").GetComponent<Image>().sprite = flechaRecompensa_Completada;
    }

    /// <summary>
    /// Re-evaluates the stages on each opening, so thresholds crossed since the last check are
    /// rewarded then.
    /// </summary>
    public void AbrirEdificio()
    {
        AbrirVentana();
        CheckConciencia();
    }
    public void CerrarEdificio()
    {
        CerrarVentana();
        SoundManager.LoopLaboratorio_Stop();
    }
}
