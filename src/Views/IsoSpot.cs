using UnityEngine;

namespace IXNETEC.Views
{
    /// <summary>
    /// A seat or waypoint in the isometric office; its transform is the position.
    /// </summary>
    public class IsoSpot : MonoBehaviour
    {
    }
}
