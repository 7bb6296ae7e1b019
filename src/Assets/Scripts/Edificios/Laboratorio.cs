/*
 * Runs one laboratorio building: queues builds and demolitions as a pending change, sets this
 * turn's output, and drives its info window, claimable resource particle and time-travel button.
 * In the "Nivel2020" scene it works with research points (PI) and scientists, and in the other
 * scenes with temporita. AgregarEdificio and DestruirEdificio move labSiguienteTurno and reserve
 * or release workers in Recursos, while labActuales holds the built count. CalculoProduccion sets
 * the per-turn figures from labActuales alone. ActivarParticulasRecursos_Turno spawns a particle
 * that the player clicks to move puntosAcumulado or temporitaAcumulado into Recursos.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Laboratorio : Edificios
{
	private Recursos recursosScript;
	private UI_Canvas uiScript;

	public float labActuales;
	/// <summary>
	/// Pending change to the lab count, kept apart from labActuales; it can be negative when a
	/// demolition is queued.
	/// </summary>
	[HideInInspector] public float labSiguienteTurno;
	public bool labConstruido;

	[Header("Gasto Dinero por turno")]
	public float gastolab;
	[Header("Produccion PI por turno")]
	public float produccionPuntos;
	public float produccionTemporita;

	[Header("Trabajadores")]
	public float trabajadoresNecesarias;
	[HideInInspector]public float trabajadoresActuales;
	[HideInInspector] public float trabajadoresSiguienteTurno;

	// LABORATORIO 2020!
	[HideInInspector]public float cientificosActuales;
	/// <summary>
	/// Scientists each lab takes from recursosScript.poblacionCientifica; used only in "Nivel2020".
	/// </summary>
	public float cientificosNecesarios = 1;

	[HideInInspector] public float dineroSiguienteTurno;
	[HideInInspector] public float puntosSiguienteTurno;
    [HideInInspector] public float temporitaSiguienteTurno;
    public float puntosAcumulado;
	public float temporitaAcumulado;

	[Header("Referencias text - NO TOCAR -")]
	public TextMeshProUGUI siguienteTurnoLab_Text;
	public TextMeshProUGUI sumassiguienteTurnoLab_Text;
	public Text labActuales_Text;
	public TextMeshProUGUI trabajadores_Necesarios_Text;
	public TextMeshProUGUI gasto_Text;
	public TextMeshProUGUI produce_Text;

	public TextMeshProUGUI cientificos_Text;
	public TextMeshProUGUI trabajadores_Actuales_Text;
	public TextMeshProUGUI dineroActual_Text;
	public TextMeshProUGUI puntosActual_Text;
	public TextMeshProUGUI cambioDinero_Text;
	public TextMeshProUGUI cambioPuntos_Text;
	public TextMeshProUGUI totalCientificos_Text;

	public GameObject emergencia_Icono;

/// VIAJE TEMPORAL NIVEL1
	public Button botonViajeTemporal;
	public Image imagenViajeTemporal;
	public TextMeshProUGUI numeroViajeTemporal_Text;
	public Color colorDesactivado;
	public GameObject cartelViaje;

	[Header("Ventana de investigaciones")]
	public GameObject ventanaInvestigacion;

	public GameObject basureroLab;
	public Text infoText;


	[Header("Referencias para Particula de recursos")]
	public GameObject particulaRecurso;
	public GameObject particulaDinero;
	public ParticulaRecurso particulaInteractuable;
	/// <summary>
	/// True while a claimable particle is waiting; a click on the building then claims it instead
	/// of opening the window.
	/// </summary>
	public bool recursoParaReclamar;
	private ObjetivosManager objetivosScript;
	private Dialogos dialogosScript;
	public Animator spritePadreAnim;
	/// <summary>
	/// Handle to the running spawn coroutine; Skip_ParticulaRecurso uses it to tell whether a spawn
	/// is still pending.
	/// </summary>
	Coroutine corrutinaInstanciarParticulas;

	private void Start()
	{
		recursosScript = GameObject.FindGameObjectWithTag("Recursos").GetComponent<Recursos>();
		uiScript = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
		objetivosScript = FindObjectOfType<ObjetivosManager>();
		dialogosScript = FindObjectOfType<Dialogos>();
		ActualizarVentana();
	}
	
    void Awake()
    {
		// Awake runs before Start. The check waits a quarter second before it reads labConstruido.
		StartCoroutine(CheckLab());

		// Scales the upkeep once per load by the current difficulty; a difficulty outside 0 to 2
		// leaves gastolab unscaled.
		if (GameController.dificultad == 0)
		{
			gastolab *= GameController.multiplicador_Dificultad_0;
		}
		if (GameController.dificultad == 1)
		{
			gastolab *= GameController.multiplicador_Dificultad_1;
		}
		if (GameController.dificultad == 2)
		{
			gastolab *= GameController.multiplicador_Dificultad_2;
		}
	}

	IEnumerator CheckLab()
    {
		yield return new WaitForSeconds(0.25f);
		if (!labConstruido)
        {
			  // An unbuilt lab hides its own GameObject. A built lab hides basureroLab instead.
			  gameObject.SetActive(false);
		}
        else
        {
			basureroLab.SetActive(false);
		}
	}
	
	void Update()
	{
		// Escape is read separately for each window, so it closes whichever one is open.
		if (ventanaEdificio.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape))
		{
			CerrarLaboratorio();
		}
		if (ventanaInvestigacion.activeInHierarchy && Input.GetKeyUp(KeyCode.Escape))
		{
			CerrarInvestigaciones();
		}
	}

	public void AgregarEdificio()
	{
		// Only idle population can staff a new lab. Example: poblacionActual 20,
		// poblacionTrabajadora 15 and trabajadoresNecesarias 5 gives 5 >= 5, so the build passes.
		if (recursosScript.poblacionActual - recursosScript.poblacionTrabajadora >= trabajadoresNecesarias)
		{
			// 2020!
            if (GameController.escenaActual.name == "Nivel2020")
            {
				// Scientists are checked against the ones this lab already holds. The early return
				// also skips the button sound at the end of the method.
				if (recursosScript.poblacionCientifica - cientificosActuales >= cientificosNecesarios)
				{
					cientificosActuales += cientificosNecesarios;
					totalCientificos_Text.text = cientificosActuales.ToString();
				}
                else
                {
					return;
                }
            }
			

			labSiguienteTurno++;
			CheckCantidad_Color();

			// Sumar recursos necesarios a lo actual
			trabajadoresActuales += trabajadoresNecesarias;
			recursosScript.poblacionTrabajadora += trabajadoresNecesarias;

			uiScript.ActualizarRecursosText();// actualizar text del ui
			trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";
			
			/// Lo que cambia sumado al edificio + lo que tiene actual
			if(GameController.escenaActual.name == "Nivel2020")
            {
				// Shows the points for the count after this turn's change. Example:
				// produccionPuntos 2, 3 built and 1 pending gives +8.
				cambioPuntos_Text.text = "<color=green>+" + (produccionPuntos * labActuales + produccionPuntos * labSiguienteTurno).ToString() + "</color>";
			}
            else
            {
				cambioPuntos_Text.text = "<color=green>+" + (produccionTemporita * labActuales + produccionTemporita * labSiguienteTurno).ToString() + "</color>";
			}
			
		
			cambioDinero_Text.text = "<color=red>" + (gastolab * labActuales + gastolab * labSiguienteTurno).ToString() + "</color>";
			
			contruccionIcono.SetActive(true);
			// Adding can bring a queued demolition of -1 back to 0. In that case nothing is
			// pending, so the icon is hidden again.
			if (labSiguienteTurno == 0)
			{
				contruccionIcono.SetActive(false);
			}
		}
		SoundManager.BotonesAreas_PlayMas();
	}

	public void DestruirEdificio()
	{
		// Demolition is only queued while built plus pending is above zero, so this method cannot
		// push the total below zero.
		if (labActuales + labSiguienteTurno > 0)
		{
			labSiguienteTurno--;
			CheckCantidad_Color();
			
			if (GameController.escenaActual.name == "Nivel2020")
		    {
				// Scientists are released without a check, mirroring what AgregarEdificio took.
				cientificosActuales -= cientificosNecesarios;
				totalCientificos_Text.text = cientificosActuales.ToString();
			}
			
			// Restar recursos necesarios a lo actual
			trabajadoresActuales -= trabajadoresNecesarias;
			recursosScript.poblacionTrabajadora -= trabajadoresNecesarias;

			uiScript.ActualizarRecursosText();// actualizar text del ui
			trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";
			
			/// Lo que cambia sumado al edificio + lo que tiene actual
			if (GameController.escenaActual.name == "Nivel2020")
			{
				cambioPuntos_Text.text = "<color=green>+" + (produccionPuntos * labActuales + produccionPuntos * labSiguienteTurno).ToString() + "</color>";
			}
			else
			{
				cambioPuntos_Text.text = "<color=green>+" + (produccionTemporita * labActuales + produccionTemporita * labSiguienteTurno).ToString() + "</color>";
			}
			cambioDinero_Text.text = "<color=red>" + (gastolab * labActuales + gastolab * labSiguienteTurno).ToString() + "</color>";
			
			contruccionIcono.SetActive(true);
		}
		if (labSiguienteTurno == 0)
		{
			contruccionIcono.SetActive(false);
		}
		SoundManager.BotonesAreas_PlayMenos();
	}

	public void CalculoProduccion()
	{
		// The two terms reduce to -gastolab * labActuales. Example: gastolab -5 and 2 labs gives a
		// threshold of 10, so dineroActual must be at least 10.
		if (recursosScript.dineroActual >= (gastolab * labActuales + -gastolab * labActuales * 2))
		{
			if (GameController.escenaActual.name == "Nivel2020")
			{
				// Only one of the two resource fields is set here. The other keeps its previous
				// value in this branch.
				puntosSiguienteTurno = produccionPuntos * labActuales;
			}
			else
			{
				temporitaSiguienteTurno = produccionTemporita * labActuales;
			}
			dineroSiguienteTurno = gastolab * labActuales;
			emergencia_Icono.SetActive(false);

			edificioActivo = true;
			EstadoActivo_Marca(true);
		}
		else
		{
			// With too little money all output and upkeep for the turn are zeroed, and the
			// emergency icon marks the lab as stopped.
			puntosSiguienteTurno = 0;
			dineroSiguienteTurno = 0;
			temporitaSiguienteTurno = 0;

			emergencia_Icono.SetActive(true);
			edificioActivo = false;
			EstadoActivo_Marca(false);
		}
		// With no built labs the building is shown inactive, even when the money check above
		// passed.
		if (labActuales <= 0)
		{
			edificioActivo = false;
			EstadoActivo_Marca(false);
		}
	}

	public void AbrirInvestigaciones()
	{
		ventanaInvestigacion.SetActive(true);
		infoText.text = "Puntos de investigacion acumulados = " + recursosScript.piActuales.ToString() + " <b><color=blue>PI</color></b>";
	}
	public void CerrarInvestigaciones()
	{
		ventanaInvestigacion.SetActive(false);
	}
	/// Ventana

	public void ActualizarVentana()
	{
		//INFORMACION DINAMICA PARA LA VENTANA DE INFORMACION
		siguienteTurnoLab_Text.text = "x" + (labActuales + labSiguienteTurno).ToString();
		
		if(GameController.escenaActual.name == "Nivel2020")
        {
			produce_Text.text = "<color=green>+" + produccionPuntos.ToString() + "</color>";
		}
        else
        {
			produce_Text.text = "<color=green>+" + produccionTemporita.ToString() + "</color>";
		}
		gasto_Text.text = "<color=red>" + gastolab.ToString() + "</color>";

		trabajadores_Necesarios_Text.text = "<b><color=orange>" + trabajadoresNecesarias.ToString() + "</color></b>";
		// trabajadores actuales
		trabajadoresActuales = trabajadoresNecesarias * labActuales;
		trabajadores_Actuales_Text.text = "<b><color=orange>" + trabajadoresActuales.ToString() + "</color></b>";

		// 2020!
		if (GameController.escenaActual.name == "Nivel2020")
        {
			cientificos_Text.text = cientificosNecesarios.ToString();
			totalCientificos_Text.text = cientificosActuales.ToString();
		}
        else
        {
			// Outside "Nivel2020" this shows the temporita from built labs alone. In that scene
			// puntosActual_Text is left as it was.
			puntosActual_Text.text = "<color=green>+" + (produccionTemporita * labActuales).ToString() + "</color>";
		}

		// suma lo que esta en el edificio + lo que se añade
		if (GameController.escenaActual.name == "Nivel2020")
        {
			cambioPuntos_Text.text = "<color=green>+" + (produccionPuntos * labActuales + produccionPuntos * labSiguienteTurno).ToString() + "</color>";
		}
        else
        {
			cambioPuntos_Text.text = "<color=green>+" + (produccionTemporita * labActuales + produccionTemporita * labSiguienteTurno).ToString() + "</color>";
		}
		cambioDinero_Text.text = "<color=red>" + (gastolab * labActuales + gastolab * labSiguienteTurno).ToString() + "</color>";

	}

	private void CheckCantidad_Color()
	{

		// Si es mayor, verde
		siguienteTurnoLab_Text.text = "x" + (labActuales + labSiguienteTurno).ToString();
		// The same as testing labSiguienteTurno == 0. A pending change turns the total green if it
		// grows and red if it shrinks.
		if (labSiguienteTurno + labActuales == labActuales)
		{
			siguienteTurnoLab_Text.color = Color.white;
		}
		else
		{
			if (labSiguienteTurno + labActuales > labActuales)
			{
				siguienteTurnoLab_Text.color = Color.green;
			}
			if (labSiguienteTurno + labActuales < labActuales)
			{
				siguienteTurnoLab_Text.color = GameController.rojo;
			}
		}

		sumassiguienteTurnoLab_Text.text = labSiguienteTurno.ToString();
		if (labSiguienteTurno == 0)
		{
			sumassiguienteTurnoLab_Text.color = Color.white;
		}
		else
        {
			// The pending delta is whole numbers, since AgregarEdificio and DestruirEdificio only
			// step it by one, so these two checks cover every non-zero value.
			if (labSiguienteTurno >= 1)
			{
				sumassiguienteTurnoLab_Text.color = Color.green;
			}
			if (labSiguienteTurno <= -1)
			{
				sumassiguienteTurnoLab_Text.color = GameController.rojo;
			}
		}
	}
	public void AbrirLaboratorio()
	{
		// A waiting resource takes priority. In that case the click claims it and the window stays
		// closed.
		if (!recursoParaReclamar)
		{
			AbrirVentana();
			CheckCantidad_Color();

			// The time-travel button exists only in the temporita scenes. It is enabled once
			// temporitaActual reaches temporitaNecesariaViaje, and otherwise shows progress such
			// as "30 / 50".
			if (GameController.escenaActual.name == "NivelJuego" || GameController.escenaActual.name == "JuegoPrimeraVez")
			{
				if (recursosScript.temporitaActual >= recursosScript.temporitaNecesariaViaje)
				{
					numeroViajeTemporal_Text.text = recursosScript.temporitaNecesariaViaje.ToString();
					numeroViajeTemporal_Text.color = Color.white;
					ColorBlock colorButton = botonViajeTemporal.colors;
					colorButton.normalColor = Color.white;
					botonViajeTemporal.colors = colorButton;
					botonViajeTemporal.interactable = true;

					cartelViaje.SetActive(true);
				}
				else
				{
					numeroViajeTemporal_Text.text = recursosScript.temporitaActual.ToString() + " / " + recursosScript.temporitaNecesariaViaje.ToString();
					numeroViajeTemporal_Text.color = colorDesactivado;
					ColorBlock colorButton = botonViajeTemporal.colors;
					colorButton.normalColor = colorDesactivado;
					botonViajeTemporal.colors = colorButton;
					botonViajeTemporal.interactable = false;

					cartelViaje.SetActive(false);
				}
			}
			SoundManager.LoopLaboratorio_Play();
		}
        else
        {
			ReclamarRecurso();
        }

	}
	public void ReclamarRecurso()
    {
		if (GameController.escenaActual.name == "Nivel2020")
		{
			// The accumulated amount moves to the global pool and is zeroed, so it is not claimed
			// twice.
			recursosScript.piActuales += puntosAcumulado;
			puntosAcumulado = 0; 
			
		}
		else
		{
			recursosScript.temporitaActual += temporitaAcumulado;
			temporitaAcumulado = 0;

			// OBJETIVOS!
			if (objetivosScript.checkActivo(9))
			{
				if (recursosScript.temporitaActual >= 50)
				{
					objetivosScript.TerminarObjetivoActivo(9);
					dialogosScript.ActivarAsistente(6,1);
				}

			}
		}

		particulaInteractuable.IniciarTrayectoria();
		// Clearing the reference lets InstanciarRecursoInteractuable spawn a new particle later.
		particulaInteractuable = null;

		recursoParaReclamar = false;
		SoundManager.ClaimGeneral_Play();
	}
	// Boton botonViajeTemporal: viaje a 2020
	public void ViajeTemporal()
	{
		// The cost is paid and the trip counted before Guardar, so the saved state already
		// includes the trip.
		recursosScript.temporitaActual -= recursosScript.temporitaNecesariaViaje;
		recursosScript.viajesActual++;
		FindObjectOfType<SaveData>().Guardar();
		objetivosScript.TerminarObjetivoActivo(10, 0);
		CerrarLaboratorio();
		SoundManager.ViajeTiempo_Play();
		// The scene loads half a second later, after the window has closed and the travel sound
		// has started.
		StartCoroutine(CargarNivel2020());
	}
	IEnumerator CargarNivel2020()
	{
		yield return new WaitForSeconds(0.5f);
		UnityEngine.SceneManagement.SceneManager.LoadScene("Nivel2020");
	}
	public void CerrarLaboratorio()
	{
		CerrarVentana();
		SoundManager.LoopLaboratorio_Stop();
		if (labSiguienteTurno != 0)
		{
			SoundManager.construccionOneShot_Play();
		}
	}
	public void Skip_ParticulaRecurso()
    {
		// Once the coroutine has finished, InstanciarRecursoInteractuable has already nulled the
		// handle, so a skip does nothing. A skip also leaves out the "Working" animation.
		if (corrutinaInstanciarParticulas != null)
		{
			StopCoroutine(corrutinaInstanciarParticulas);
			InstanciarRecursoInteractuable();
		}

	}
	public void InstanciarRecursoInteractuable()
    {
		// Spawns at most one claimable particle at a time, and only when something has
		// accumulated.
		if (particulaInteractuable == null)
		{
			if (puntosAcumulado > 0 || temporitaAcumulado > 0)
			{
				GameObject recurso = Instantiate(particulaRecurso, edificioSprite.transform.position, Quaternion.identity);
				particulaInteractuable = recurso.GetComponent<ParticulaRecurso>();
				recursoParaReclamar = true;
				particulaInteractuable.targetEnum = ParticulaRecurso.Target.TemporitaPuntos;
				// Every claimable particle flies to the "Icono_Temp" icon, whichever resource this
				// scene produces.
				particulaInteractuable.target = GameObject.FindGameObjectWithTag("Icono_Temp");
				particulaInteractuable.distanciaIntro = new Vector3(0, 1.5f, 0);
				particulaInteractuable.iniciar = true;
			}
		}

		// Cleared in every case, so a later skip will not act on a coroutine that is no longer
		// running.
		corrutinaInstanciarParticulas = null;
    }
	public void ActivarParticulasRecursos_Turno(float delay = 0)
    {
		if (puntosAcumulado > 0 || temporitaAcumulado > 0)
		{
			// The coroutine is started only when something has accumulated, so no money particle
			// is spawned for an empty turn.
			corrutinaInstanciarParticulas = StartCoroutine(ActivarParticulasRecursos_TurnoCorrutina(delay));
		}
	}

	IEnumerator ActivarParticulasRecursos_TurnoCorrutina(float delay = 0)
    {
		yield return new WaitForSeconds(delay);
		// First a money particle flies from the money icon to the building. One second later the
		// claimable resource appears and the "Working" animation plays.
		GameObject dinero = Instantiate(particulaDinero, GameObject.FindGameObjectWithTag("Icono_Dinero").transform.position, Quaternion.identity);
		ParticulaRecurso particula = dinero.GetComponent<ParticulaRecurso>();
		particula.target = edificioSprite.gameObject;
		particula.distanciaIntro = new Vector3(1.2f,0,0);
		particula.iniciar = true;

		yield return new WaitForSeconds(1f);
		InstanciarRecursoInteractuable();
		spritePadreAnim.Play("Working");
	}

	protected override float GetCantidadActual()
    {
		return labActuales;
	}
}
