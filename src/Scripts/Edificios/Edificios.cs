/*
 * Base class for clickable buildings. It opens and closes one building window at a time through
 * the static click flag, stopping camera movement and lowering the background music while a window
 * is open. It also drives the hover and active-state animations.
 */
using UnityEngine;

public class Edificios : MonoBehaviour {

    /// <summary>
    /// Shared by every building. It is false while any building window is open, so AbrirVentana on
    /// another building does nothing until CerrarVentana resets it.
    /// </summary>
    public static bool click = true;

    public GameObject ventanaEdificio;
    public GameObject contruccionIcono;

    public SpriteRenderer edificioSprite;

    [HideInInspector] public bool emergenciaRecursos;

    public Animator animator;

    public bool edificioActivo = true;
    public Animator edificioActivo_Marca;
    protected int level = 3;

    void Awake()
    {
    }

    void Start()
    {
        Invoke("SetLevel", 1);
    }

    void Update()
    {
    }



    public void OnMouseDown()
    {
    }

    /// <summary>
    /// The marker object is switched on only to show an inactive state; a true state while it is
    /// hidden changes nothing.
    /// </summary>
    public void EstadoActivo_Marca(bool activado) {
        if (!edificioActivo_Marca.gameObject.activeInHierarchy && !activado) {
            edificioActivo_Marca.gameObject.SetActive(true);
        }
        if (edificioActivo_Marca.gameObject.activeInHierarchy) {
            edificioActivo_Marca.SetBool("Activado", activado);
        }
    }

    public virtual void AbrirVentana()
    {
        if (!ventanaEdificio.activeInHierarchy && click)
        {
            click = false;
            ventanaEdificio.SetActive(true);
            Camara.movimientoCamara = false;
            SoundManager.AbrirVentana_Play();
            // Music drops to 1/2.5 of its current level, so volume 1 becomes 0.4. CerrarVentana
            // restores the initial volume instead of multiplying back.
            SoundManager.staticMusicaFondo_Source.volume = SoundManager.staticMusicaFondo_Source.volume / 2.5f;
        }
    }

    public virtual void CerrarVentana()
    {
        ventanaEdificio.SetActive(false);
        click = true;
        Camara.movimientoCamara = true;
        SoundManager.staticMusicaFondo_Source.volume = SoundManager.musicaVolumenInicial;

        SoundManager.CerrarVentana_Play();
        
    }

    public void HighlightSprite()
    {
        animator.SetBool("H", true);
        SoundManager.overArea_Play();
    }

    public void NormalSprite()
    {
        animator.SetBool("H", false);
    }

    public void PlayIntro()
    {
    }

    void PlayConstruct()
    {
    }

    public void PasarDeTurno()
    {
    }

    /// <summary>
    /// The level is fixed at 3 here and in GetLevel, which returns 3 for any amount.
    /// </summary>
    void SetLevel() {
        level = 3;
        animator.SetInteger("level", level);
        animator.Play("Intro");
        animator.Play("Construct 3");
    }

    int GetLevel(float cantidad) {
        if (cantidad < 3) return 3;
        return 3;
    }
    /// <summary>
    /// Casas overrides this with its built-house count.
    /// </summary>
    protected virtual float GetCantidadActual() {
        return 3;
    }

}
