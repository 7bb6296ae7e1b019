/*
 * Sets up the river's look once, at scene start, from a progress value stored in PlayerPrefs under
 * "nivelRio". Start first reads that value into nivelActual, then Iniciar applies the matching
 * sprite and toggles scene objects; they must run in that order because Iniciar looks only at
 * nivelActual. The changes add up: reaching a level also applies what every lower level switches
 * off and on, while only the sprite of the reached level is shown.
 */
using UnityEngine;

public class RioController : MonoBehaviour
{
    /// <summary>
    /// Progress stages of the river; Nivel0 is the starting state, for which Iniciar changes
    /// nothing.
    /// </summary>
    public enum Niveles
    {
        Nivel0,
        Nivel1,
        Nivel2,
        Nivel3,
        Nivel4
    }
    /// <summary>
    /// Public, so the value set in the Inspector stays in force whenever the stored value is
    /// outside 1–4.
    /// </summary>
    public Niveles nivelActual;

    #region Sprites
    SpriteRenderer rioSprite;
    public Sprite rioSprite_Nivel1;
    public Sprite rioSprite_Nivel2;
    public Sprite rioSprite_Nivel3;
    public Sprite rioSprite_Nivel4;
    #endregion

    #region Objetos Nivel1
    /// <summary>
    /// Containers whose children, not the containers themselves, are switched off for each level up
    /// to the reached one; a null container is skipped.
    /// </summary>
    public GameObject objetosDesactivar_Nivel1,objetosDesactivar_Nivel2,objetosDesactivar_Nivel3,objetosDesactivar_Nivel4;
    /// <summary>
    /// Objects switched on directly for each level up to the reached one; they are used without a
    /// null check, so each one up to the highest level reached must be assigned.
    /// </summary>
    public GameObject objetosActivar_Nivel1, objetosActivar_Nivel2, objetosActivar_Nivel3, objetosActivar_Nivel4;
    #endregion
    /// <summary>
    /// Switched off only when the river is at Nivel4.
    /// </summary>
    public GameObject invocadorBasura_RioObject;
    #region Unity funcitons
    // Start is called before the first frame update
    void Start()
    {
        GetNivel();
        Iniciar();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    #endregion
    #region Public funcitons
    void GetNivel()
    {
        // GetInt returns 0 when the key was never saved, which falls to the default branch like
        // any value outside 1–4 and leaves nivelActual as it was; e.g. 3 selects Nivel3, 7 changes
        // nothing.
        switch (PlayerPrefs.GetInt("nivelRio"))
        {
            case 1:
                nivelActual = Niveles.Nivel1;
                break;
            case 2:
                nivelActual = Niveles.Nivel2;
                break;
            case 3:
                nivelActual = Niveles.Nivel3;
                break;
            case 4:
                nivelActual = Niveles.Nivel4;
                break;
            default:
                break;
        }
    }
    void Iniciar()
    {
        // The object must carry a SpriteRenderer, or the sprite assignments in the level branches
        // fail.
        rioSprite = gameObject.GetComponent<SpriteRenderer>();

        switch (nivelActual)
        {
            case Niveles.Nivel0:
                break;
            case Niveles.Nivel1:
                #region Cambios del rio
                rioSprite.sprite = rioSprite_Nivel1;

                if (objetosDesactivar_Nivel1 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel1.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }


                objetosActivar_Nivel1.SetActive(true);

                #endregion
                break;
            case Niveles.Nivel2:
                #region Cambios del rio
                rioSprite.sprite = rioSprite_Nivel2;

                if (objetosDesactivar_Nivel1 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel1.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                if (objetosDesactivar_Nivel2 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel2.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                objetosActivar_Nivel1.SetActive(true);
                objetosActivar_Nivel2.SetActive(true);
                #endregion
                break;
            // Example: a stored value of 3 shows rioSprite_Nivel3, hides the children of the
            // Nivel1–Nivel3 containers and turns on the Nivel1–Nivel3 activation objects, while
            // the Nivel4 objects keep their scene state.
            case Niveles.Nivel3:
                #region Cambios del rio
                rioSprite.sprite = rioSprite_Nivel3;

                if (objetosDesactivar_Nivel1 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel1.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                if (objetosDesactivar_Nivel2 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel2.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                if (objetosDesactivar_Nivel3 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel3.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                objetosActivar_Nivel1.SetActive(true);
                objetosActivar_Nivel2.SetActive(true);
                objetosActivar_Nivel3.SetActive(true);
                #endregion
                break;
            case Niveles.Nivel4:
                #region Cambios del rio
                rioSprite.sprite = rioSprite_Nivel4;

                // Only the top level disables this object, and it is checked for null first.
                if (invocadorBasura_RioObject != null)
                {
                    invocadorBasura_RioObject.SetActive(false);
                }
                if (objetosDesactivar_Nivel1 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel1.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                if (objetosDesactivar_Nivel2 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel2.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                if (objetosDesactivar_Nivel3 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel3.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
                if (objetosDesactivar_Nivel4 != null)
                {
                    foreach (Transform child in objetosDesactivar_Nivel4.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                objetosActivar_Nivel1.SetActive(true);
                objetosActivar_Nivel2.SetActive(true);
                objetosActivar_Nivel3.SetActive(true);
                objetosActivar_Nivel4.SetActive(true);
                #endregion
                break;
            default:
                break;
        }
    }
    #endregion
}
