using UnityEngine;

public class AlcaldiaAwake : MonoBehaviour
{
    private UI_Canvas ui_Canvas;

    private void Awake()
    {
        // The lookup is done in Awake because Unity calls OnEnable right after Awake on
        // activation, and OnEnable needs ui_Canvas already set.
        if (!ui_Canvas)
        {
            ui_Canvas = GameObject.FindGameObjectWithTag("UI_Canvas").GetComponent<UI_Canvas>();
        }
    }

    //El awake se uso cuando el player compleatba el tutorial, por lo que primero se detectaba el OnTutorialFinished antes de que el awake se ejecutase(por ende la ficha de tuturial de la alcaldia no se mostraba), la solucion fue instanciar en el awake y asi se garantiza que se abra primero la ficha a llamar al evento OnTutorialFinished que es el evento en ui_Canvas que le indica a hitosManager que puede ejecutar el hitoTutorialFinalizado. (Es necesario para eso que en el canvas, ya no este el hitoManagerScript, ya que es algo que mueve la escena del npc de reapartirJuego)
    private void OnEnable()
    {
        ui_Canvas.Actualizar_AbrirAlcaldia();
    }

}
