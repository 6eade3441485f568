// Stand-in for Simple Waypoint System's PathManager: holds a path's waypoints; not the real asset.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;

        public void Create(Transform[] waypoints, bool makeChildren)
        {
            this.waypoints = waypoints;
        }
    }
}
