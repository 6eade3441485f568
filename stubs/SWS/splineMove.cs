// Stand-in for Simple Waypoint System's splineMove: moves its transform along straight segments at constant speed; not the real asset.
using DG.Tweening;
using UnityEngine;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 5;
        // Its fullPosition is the time along the path, at speed units a second.
        public Tweener tween;
        Vector3[] _points;
        float[] _distances;

        public void SetPath(PathManager newPath)
        {
            Stop();
            pathContainer = newPath;
            Transform[] waypoints = newPath.waypoints;
            _points = new Vector3[waypoints.Length];
            _distances = new float[waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++)
            {
                _points[i] = waypoints[i].position;
                if (i > 0) _distances[i] = _distances[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
            }
            float length = _distances[waypoints.Length - 1];
            tween = DOTween.Add(transform, length / speed, () => 0, x => transform.position = PointAt(x * length)).SetEase(Ease.Linear);
            tween.autoKill = false;
        }

        public void GoToWaypoint(int index)
        {
            tween.fullPosition = _distances[index] / speed;
        }

        // The game pauses with 0 seconds only; a later resume is not written.
        public void Pause(float seconds = 0f)
        {
            tween.Pause();
        }

        public void Stop()
        {
            tween.Kill();
            tween = null;
        }

        Vector3 PointAt(float distance)
        {
            int i = 1;
            while (i < _distances.Length - 1 && _distances[i] < distance) i++;
            float segment = _distances[i] - _distances[i - 1];
            return Vector3.Lerp(_points[i - 1], _points[i], segment > 0 ? (distance - _distances[i - 1]) / segment : 1);
        }
    }
}
