// Stand-in for the Unity engine: UnityEngine.UI.BaseMeshEffect, the base of mesh effects.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }
}
