using UnityEngine;

//Guarda la animacion y el sprite del objeto que se mueve ahora (BasuraRio los cambia al elegir la basura del rio)
public class AutosAnimaciones : MonoBehaviour
{
    public Animator anim;
    public SpriteRenderer sprite;
}
