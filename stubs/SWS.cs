// Stand-in for SWS (Simple Waypoint System): a path of waypoints, and a mover that follows its path from the first
// waypoint, looping, until Stop().
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour
    {
        public PathManager pathContainer;
        public float speed = 2;
        int next;
        bool moving;

        void Start()
        {
            transform.position = pathContainer.waypoints[0].position;
            moving = true;
        }

        void Update()
        {
            if (!moving) return;
            Vector3 target = pathContainer.waypoints[next].position, way = target - transform.position;
            float step = speed * Time.deltaTime;
            if (way.magnitude > step) { transform.position += way.normalized * step; return; }
            transform.position = target;
            next = (next + 1) % pathContainer.waypoints.Length;
        }

        public void Stop() => moving = false;
    }
}
