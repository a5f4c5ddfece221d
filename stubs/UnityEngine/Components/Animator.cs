// Stand-in for the Unity engine (UnityEngine.Animator): animates nothing; not Unity's code.

namespace UnityEngine
{
    public class Animator : Behaviour { }
}
