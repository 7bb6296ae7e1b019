/*
 * Plays the game's music and sound effects through one scene instance. Static methods reach that
 * instance through a private static field set in Awake, so a static call before that Awake, or
 * with no SoundManager in the scene, dereferences null. Each FixedUpdate, ActivarCapa writes three
 * fade values into the mixer's MusicaCapa1–3 parameters and moves each one toward 0 or 1 according
 * to the static musicaCapa flags. Update toggles those flags for layers 1 and 3, and
 * Musica_ToggleCapa toggles layer 2. Most one-shot methods share oneShot_Source and set its volume
 * before PlayOneShot, while loop and window sounds each have their own source.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class SoundManager : MonoBehaviour
{
    [Header(" ")]
    [Header("Referencias... - NO TOCAR -")]
    //MUSICA 
    [SerializeField] AudioSource musicaFondo_Source;
    /// <summary>
    /// MusicaFondo_Off stops every entry here, while the fades in ActivarCapa act only on mixer
    /// parameters, not on these sources.
    /// </summary>
    public AudioSource[] capas_MusicaFondo_Source; //Capas Musica.
                                                   //SONIDOS UI
    [SerializeField] AudioSource abrirVentana_Source;
    [SerializeField] AudioSource cerrarVentana_Source;
    [SerializeField] AudioSource botonesAreas_Source;
    [SerializeField] AudioSource botonPasarTurno_Source;
    //EDIFICIOS LOOP SONIDOS.
    [SerializeField] AudioSource loopGranja_Source;
    [SerializeField] AudioSource loopFabrica_Source;
    [SerializeField] AudioSource loopPotab_Source;
    [SerializeField] AudioSource loopLaboratorio_Source;
    [SerializeField] AudioSource loopResidencia_Source;
    [SerializeField] AudioSource loopAsentamiento_Source;
    [SerializeField] AudioSource loopStorm_Source;
    [SerializeField] AudioSource loopSol_Source;
    [SerializeField] AudioSource viajeTiempo_Source;
    [SerializeField] AudioSource viajeTiempoIn_Source;
    [SerializeField] AudioSource oneShot_Source;
    //EDIFICIOS SONIDOS
    [SerializeField] AudioSource[] woopsSources;
    [SerializeField] AudioSource eventoOut_Source;
    [SerializeField] AudioSource overGlowArea_Source;
    
    //MIXER.
    [SerializeField] AudioMixer audioMixer;

    //SoundManager Sceene access.
    public static AudioSource staticMusicaFondo_Source;
    /// <summary>
    /// Filled once in Awake, so these hold the music source and the volume it had in the scene
    /// before any code changed it.
    /// </summary>
    public static float musicaVolumenInicial; //Para saber el valor de mi musica.

    /// <summary>
    /// Instance behind every static method; if several SoundManagers wake, the last one's Awake
    /// wins.
    /// </summary>
    static SoundManager soundManager;

    //ONESHOTS
    [Header("- One Shots Clips -")]
    [SerializeField] AudioClip stormStart;
    [SerializeField] AudioClip solStart;
    
    public AudioClip okClip;
    public AudioClip mouseOverClip;
    /// <summary>
    /// Starts as a one-slot array. construccionOneShot_Play picks a random entry, so an array
    /// emptied in the Inspector makes it index out of range.
    /// </summary>
    public AudioClip[] contruccionClip = new AudioClip[1];
    public AudioClip[] woopClipsAreas;
    public AudioClip botonMas;
    public AudioClip botonMenos;
    public AudioClip overAreaClip;
    public AudioClip nuevoObjetivo;
    public AudioClip objetivoTerminado;
    public AudioClip claimGeneral;
    public AudioClip claimDinero;
    public AudioClip claimAgua;
    public AudioClip claimComida;
    public AudioClip claimTempPuntos;
    public AudioClip claimSocial;
    public AudioClip claimSocialUp;
    public AudioClip claimSocialDown;

    public AudioClip heliIntro;
    public AudioClip[] helicoperoClips;
    public AudioClip[] vientoRecursosClips;

    /// <summary>
    /// These are static, so the wanted layer states outlive this instance within a run. True fades
    /// a layer toward 0 dB and false toward -80 dB.
    /// </summary>
    public static bool musicaCapa1 = true;
    public static bool musicaCapa2 = true;
    public static bool musicaCapa3 = false;

    /// <summary>
    /// Current fade position of each layer, from 0 (mixer at -80 dB) to 1 (0 dB). Layer 2 starts at
    /// 0 while musicaCapa2 is true, so it fades in after the scene starts; layer 1 starts at full
    /// volume.
    /// </summary>
    float valorFadeCapa1 = 1;
    float valorFadeCapa2 = 0;
    float valorFadeCapa3 = 0;
    
    //Start es Awake.
    void Awake()
    {
        soundManager = this;

        staticMusicaFondo_Source = musicaFondo_Source;
        musicaVolumenInicial = staticMusicaFondo_Source.volume;
    }

    void Start()
    {

    }

    //FIXED UPDATE.
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the fade speed in
        // ActivarCapa does not depend on frame rate.
        ActivarCapa();
    }

    void Update()
    {
        // Key X flips layer 1 and key C flips layer 3; ActivarCapa then fades the layer rather
        // than cutting it.
        if (Input.GetKeyDown(KeyCode.X))
        {
            musicaCapa1 = !musicaCapa1;
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            musicaCapa3 = !musicaCapa3;
        }
    }

    /// <summary>
    /// The mixer is written first and the fade value moved afterward, so each parameter trails its
    /// fade by one fixed step. Mathf.Lerp clamps t to 0..1, so the small overshoot that the &lt;=
    /// and &gt;= checks allow past 1 or below 0 still maps to 0 dB or -80 dB. For example, t = 0.4
    /// gives -48 dB.
    /// </summary>
    public void ActivarCapa()
    {
        audioMixer.GetFloat("MusicaCapa1", out float volumenMusicaCapa1);
        audioMixer.GetFloat("MusicaCapa2", out float volumenMusicaCapa2);
        audioMixer.GetFloat("MusicaCapa3", out float volumenMusicaCapa3);

        // fadeMuy is the speed factor above 0.4 (0.1 per second of fade); below 0.4 it is raised
        // to fadeNormal (1 per second).
        float fadeMuy = 0.1f;
        float fadeNormal = 1;

        audioMixer.SetFloat("MusicaCapa1", Mathf.Lerp(-80, 0, valorFadeCapa1));
        audioMixer.SetFloat("MusicaCapa2", Mathf.Lerp(-80, 0, valorFadeCapa2));
        audioMixer.SetFloat("MusicaCapa3", Mathf.Lerp(-80, 0, valorFadeCapa3));

        // Example fade-in from 0 with a 0.02 s step: the value rises 0.02 per step to 0.4 in about
        // 0.4 s, then 0.002 per step, taking about 6 s more to reach 1. A fade-out runs the same
        // curve in reverse: slow near full volume, fast near silence.
        if (musicaCapa1 && valorFadeCapa1 <= 1f)
        {
            if (valorFadeCapa1 < 0.4f)
                fadeMuy = fadeNormal;

            valorFadeCapa1 += 1f * Time.deltaTime * fadeMuy;
        }
        if (!musicaCapa1 && valorFadeCapa1 >= 0f)
        {
            if (valorFadeCapa1 < 0.4f)
                fadeMuy = fadeNormal;

            valorFadeCapa1 -= 1f * Time.deltaTime * fadeMuy;
        }

        // Reset here because the layer 1 block may have raised it to fadeNormal.
        fadeMuy = 0.1f;
        if (musicaCapa2 && valorFadeCapa2 <= 1f)
        {
            if (valorFadeCapa2 < 0.4f)
                fadeMuy = fadeNormal;

            valorFadeCapa2 += 1f * Time.deltaTime* fadeMuy;
        }
        if (!musicaCapa2 && valorFadeCapa2 >= 0f)
        {
            if (valorFadeCapa2 < 0.4f)
                fadeMuy = fadeNormal;

            valorFadeCapa2 -= 1f * Time.deltaTime * fadeMuy;
        }

        fadeMuy = 0.1f;
        if (musicaCapa3 && valorFadeCapa3 <= 1f)
        {
            if (valorFadeCapa3 < 0.4f)
                fadeMuy = fadeNormal;

            valorFadeCapa3 += 1f * Time.deltaTime * fadeMuy;
        }
        if (!musicaCapa3 && valorFadeCapa3 >= 0f)
        {
            if (valorFadeCapa3 < 0.4f)
                fadeMuy = fadeNormal;

            valorFadeCapa3 -= 1f * Time.deltaTime * fadeMuy;
        }
    }

    /// <summary>
    /// Only layer 2 responds; any other number does nothing. The -80 dB write cuts the layer at
    /// once, but the next ActivarCapa call overwrites it from valorFadeCapa2, so what lasts is the
    /// new fade direction.
    /// </summary>
    public void Musica_ToggleCapa(int layer)
    {
        if(layer == 2)
        {
            if (musicaCapa2)
                musicaCapa2 = false;
            else
                musicaCapa2 = true;

            audioMixer.SetFloat("MusicaCapa2", -80);
        }
    }

    public static void AbrirVentana_Play()
    {
        soundManager.abrirVentana_Source.Play();
    }
    public static void CerrarVentana_Play()
    {
        soundManager.cerrarVentana_Source.Play();
    }
    public static void BotonesAreas_Play()
    {
        soundManager.botonesAreas_Source.Play();
    }
    /// <summary>
    /// The volume is written to the shared source itself, so it stays set until the next caller
    /// changes it.
    /// </summary>
    public static void BotonesAreas_PlayMas()
    {
        soundManager.oneShot_Source.volume = 0.8f;
        soundManager.oneShot_Source.PlayOneShot(soundManager.botonMas);
    }
    public static void BotonesAreas_PlayMenos()
    {
        soundManager.oneShot_Source.volume = 0.8f;
        soundManager.oneShot_Source.PlayOneShot(soundManager.botonMenos);
    }
    public static void BotonPasarTurno_Play()
    {
        soundManager.botonPasarTurno_Source.Play();
    }
    public static void VientoRecruso_Play()
    {
        // Random.Range with int bounds excludes the maximum, so any index of the array can come
        // out; the array needs at least one clip.
        int randomSound = Random.Range(0, soundManager.vientoRecursosClips.Length);

        OneShot_Play(soundManager.vientoRecursosClips[randomSound], 0.45f);
    }
    //Loop sonidos.
    public static void LoopGranja_Play()
    {
        soundManager.loopGranja_Source.Play();
    }
    public static void LoopFabrica_Play()
    {
        soundManager.loopFabrica_Source.Play();
    }
    public static void LoopPotab_Play()
    {
        soundManager.loopPotab_Source.Play();
    }
    public static void LoopResidencias_Play()
    {
        soundManager.loopResidencia_Source.Play();
    }
    public static void LoopAsentamiento_Play()
    {
        soundManager.loopAsentamiento_Source.Play();
    }
    public static void LoopLaboratorio_Play()
    {
        soundManager.loopLaboratorio_Source.Play();
    }
    public static void LoopStorm_Play()
    {
        // Plays the stormStart one-shot on the same source, on top of the source's own clip, which
        // starts right after.
        soundManager.loopStorm_Source.PlayOneShot(soundManager.stormStart);
        soundManager.loopStorm_Source.Play();
    }
    //FIN LOOPSONIDO.

    public static void ViajeTiempo_Play()
    {
        // PlayDelayed(0) starts at once. Only musicaFondo_Source is stopped; the sources in
        // capas_MusicaFondo_Source keep playing.
        soundManager.viajeTiempo_Source.PlayDelayed(0);
        soundManager.musicaFondo_Source.Stop();
    }
    public static void ViajeTiempo_In_Play()
    {
        soundManager.viajeTiempoIn_Source.PlayDelayed(0);
    }

    public static void construccionOneShot_Play()
    {
        soundManager.oneShot_Source.volume = 0.3f;
        // Picks one construction clip at random, at 0.3 volume.
        soundManager.oneShot_Source.PlayOneShot(soundManager.contruccionClip[Random.Range(0, soundManager.contruccionClip.Length)]);
    }

    public static void Ok_Play()
    {
        soundManager.oneShot_Source.volume = 0.75f;
        soundManager.oneShot_Source.PlayOneShot(soundManager.okClip);
    }

    //EDIFICIOS SONIDOS
    public static void Play_EventoOut()
    {
        soundManager.eventoOut_Source.Play();
    }

    /// <summary>
    /// Common path for most one-shots. Because the volume goes on the source, it also stays in
    /// effect for later PlayOneShot calls that do not set their own volume.
    /// </summary>
    public static void OneShot_Play(AudioClip clip, float volumen)
    {
        soundManager.oneShot_Source.volume = volumen;
        soundManager.oneShot_Source.PlayOneShot(clip);
    }

    public static void overArea_Play()
    {
        soundManager.overGlowArea_Source.Play();
    }

    public void Claim_Play(AudioClip clip)
    {
        // Every claim sound plays at 0.7 × 0.5 = 0.35 volume.
        SoundManager.OneShot_Play(clip, 0.7f * 0.5f);
    }
    public static void ClaimGeneral_Play()
    {
        soundManager.Claim_Play(soundManager.claimGeneral);
    }
    public static void ClaimDinero_Play()
    {
        soundManager.Claim_Play(soundManager.claimDinero);
    }
    public static void ClaimComida_Play()
    {
        soundManager.Claim_Play(soundManager.claimComida);
    }
    public static void ClaimAgua_Play()
    {
        soundManager.Claim_Play(soundManager.claimAgua);
    }
    public static void ClaimTempPI_Play()
    {
        soundManager.Claim_Play(soundManager.claimTempPuntos);
    }
    public static void ClaimSocial_Play()
    {
        soundManager.Claim_Play(soundManager.claimSocial);
    }
    public static void ClaimSocial_PlayUp()
    {
        soundManager.Claim_Play(soundManager.claimSocialUp);
    }
    public static void ClaimSocial_PlayDown()
    {
        soundManager.Claim_Play(soundManager.claimSocialDown);
    }
    public static void SonidoHelicoptero_Play()
    {
        // Random helicopter clip at a low 0.1 volume, the same level as the intro clip.
        int randomSound = Random.Range(0, soundManager.helicoperoClips.Length);

        OneShot_Play(soundManager.helicoperoClips[randomSound], 0.1f);
    }
    public static void SonidoHelicopteroIntro_Play()
    {
        OneShot_Play(soundManager.heliIntro, 0.1f);
    }



    public static void nuevoobjetivo_Play()
    {
        OneShot_Play(soundManager.nuevoObjetivo, 0.35f);
    }
    public static void objetivoTerminado_Play()
    {
        OneShot_Play(soundManager.objetivoTerminado, 0.35f);
    }

    //Areas
    public static void PlayWoopAreas()
    {
        // Uses the first of the three pooled sources that is idle, so up to three woops can
        // overlap. When all three are playing, the call plays nothing. The first random pick is
        // used only by source 0; each later source draws again.
        int randomSound = Random.Range(0, soundManager.woopClipsAreas.Length);
        if (!soundManager.woopsSources[0].isPlaying)
        {
            soundManager.woopsSources[0].clip = soundManager.woopClipsAreas[randomSound];
            soundManager.woopsSources[0].Play();
            return;
        }

        if (!soundManager.woopsSources[1].isPlaying)
        {
            randomSound = Random.Range(0, soundManager.woopClipsAreas.Length);
            soundManager.woopsSources[1].clip = soundManager.woopClipsAreas[randomSound];
            soundManager.woopsSources[1].Play();
            return;
        }

        if (!soundManager.woopsSources[2].isPlaying)
        {
            randomSound = Random.Range(0, soundManager.woopClipsAreas.Length);
            soundManager.woopsSources[2].clip = soundManager.woopClipsAreas[randomSound];
            soundManager.woopsSources[2].Play();
        }
    }

    //PARA EL FINAL DEL JUEGO.
    public static void MusicaFondo_Off()
    {
        // Stops every music layer source; musicaFondo_Source is not in this loop.
        foreach (var layer in soundManager.capas_MusicaFondo_Source)
        {
            layer.Stop();
        }
    }

    /// <summary>
    /// This is an instance method, but it plays through the static instance's source, using this
    /// component's mouseOverClip at full volume.
    /// </summary>
    public void playMouseOver_OneShot()
    {
        soundManager.oneShot_Source.volume = 1f;
        soundManager.oneShot_Source.PlayOneShot(mouseOverClip);
    }

    //Loop sonidos.
    public static void LoopGranja_Stop()
    {
        // Each Stop method stops only its own loop source; the others keep playing.
        soundManager.loopGranja_Source.Stop();
    }
    public static void LoopFabrica_Stop()
    {
        soundManager.loopFabrica_Source.Stop();
    }
    public static void LoopPotab_Stop()
    {
        soundManager.loopPotab_Source.Stop();
    }
    public static void LoopResidencias_Stop()
    {
        soundManager.loopResidencia_Source.Stop();
    }
    public static void LoopAsentamiento_Stop()
    {
        soundManager.loopAsentamiento_Source.Stop();
    }
    public static void LoopLaboratorio_Stop()
    {
        soundManager.loopLaboratorio_Source.Stop();
    }
    public static void LoopStorm_Stop()
    {
        soundManager.loopStorm_Source.Stop();
    }
    //FIN LOOPSONIDO.
}
