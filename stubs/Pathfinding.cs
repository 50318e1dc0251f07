// Stand-in for the A* Pathfinding Project (Pathfinding): a seeker that hands back a straight path from start to end on its next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public class Seeker : MonoBehaviour
    {
        Path pending;
        OnPathDelegate callback;

        public bool IsDone() => pending == null;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            pending = new Path();
            int steps = Mathf.Abs((int)Vector3.Distance(start, end)) + 1;
            for (int i = 1; i <= steps; i++) pending.vectorPath.Add(start + (end - start) * ((float)i / steps));
            this.callback = callback;
            return pending;
        }

        void Update()
        {
            if (pending == null) return;
            Path p = pending;
            pending = null;
            callback?.Invoke(p);
        }
    }
}
