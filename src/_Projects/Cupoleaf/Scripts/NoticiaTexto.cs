using UnityEngine;

public class NoticiaTexto : MonoBehaviour
{
    public RectTransform texto1;
    private RectTransform posInicial;
    private RectTransform posInicial2;

    // Start is called before the first frame update
    void Start()
    {
        posInicial = texto1;
    }

    // Update is called once per frame
    void Update()
    {
        // Moves left one world unit per second, independent of frame rate.
        texto1.position += Vector3.left * 1 * Time.deltaTime;

        // Wraps from -350 back to +350 in anchored units, so the ticker text loops.
        if (texto1.anchoredPosition.x < -350f)
        {
            texto1.anchoredPosition = new Vector3(350f, 0, 0);

        }
    }
}
