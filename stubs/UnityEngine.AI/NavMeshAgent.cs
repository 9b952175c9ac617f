// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): a positioned mover without a navmesh. Warp places it (and drops
// its path, as disabling it does); SetDestination walks its transform there in a straight line at `speed` units a second,
// one step a frame, facing the way it goes.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, ITickable
    {
        public float speed = 3.5f;

        [NonSerialized] Vector3 target;
        [NonSerialized] bool pathSet;

        public bool isOnNavMesh => true;
        public bool isStopped { get; }

        // With no path, the agent's own position.
        public Vector3 destination
        {
            get { return pathSet ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            pathSet = false;
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            pathSet = true;
            Engine.AddTickable(this);
            return true;
        }

        void ITickable.Tick()
        {
            if (!pathSet) { Engine.RemoveTickable(this); return; }
            if (!isActiveAndEnabled) { pathSet = false; return; } // as Unity: a disabled agent drops its path
            if (isStopped) return;
            var pos = transform.position;
            var offset = target - pos;
            float distance = offset.magnitude;
            float travel = Math.Min(speed * Time.deltaTime, distance);
            if (travel <= 0f) return;
            var dir = offset / distance;
            transform.position = pos + dir * travel;
            var flat = new Vector3(dir.x, 0f, dir.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
