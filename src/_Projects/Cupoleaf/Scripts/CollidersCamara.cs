using UnityEngine;

public class CollidersCamara : MonoBehaviour
{
    public Camara camara;
    public bool Derecha;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Fires every frame the pointer stays over this collider, so the camera keeps scrolling until
    /// the pointer leaves.
    /// </summary>
    private void OnMouseOver()
    {
     

        // Keyboard movement takes priority; hovering does nothing while keys are held.
        if (!camara.teclasPresionadas)
        {
            camara.mouseOver = true;

            if (Derecha == true)
            {
                camara.MoverDerecha();
            }
            else
            {
                camara.MoverIzquierda();
            }
        }
    }

    private void OnMouseExit()
    {
        camara.mouseOver = false;
    }
}
