using UnityEngine;

namespace IXNETEC.Managers
{
    /// <summary>
    /// Keeps the draw order of the isometric office by depth. Nothing is drawn here, so there is
    /// nothing to sort; it is only registered and resolved.
    /// </summary>
    public class IsoSortingManager : MonoBehaviour
    {
    }
}
