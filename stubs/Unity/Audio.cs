// Stand-in for Unity's UnityEngine.Audio (no sound device): an AudioMixer keeps the value of each exposed parameter
// that the game sets (SetFloat) and gives it back (GetFloat); a parameter never set reads as not there (false, 0).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_Values.TryGetValue(name, out value);
    }
}
