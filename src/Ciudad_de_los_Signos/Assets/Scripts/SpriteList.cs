/*
 * Asset holding a list of sprites, created from the ScriptableObjects menu; GetSprite returns the
 * first sprite with the given name, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SpriteList", menuName = "ScriptableObjects/SpriteList", order = 1)]
public class SpriteList : ScriptableObject
{

    public List<Sprite> sprites;

    public Sprite GetSprite(string name)
    {
        foreach (var s in sprites)
        {
            if (s.name == name)
            {
                return s;
            }
        }

        return null;
    }
}
