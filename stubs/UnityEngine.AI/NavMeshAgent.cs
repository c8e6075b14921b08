// Stand-in for the Unity engine (not Unity): a navigation agent that moves its object straight
// toward its destination at its speed, facing the way it goes; there is no navigation mesh.
using UnityEngine;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        private Vector3 target;

        public bool hasPath { get; private set; }

        public Vector3 destination
        {
            get { return hasPath ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; }

        private void Update()
        {
            if (!hasPath || isStopped)
                return;
            Vector3 step = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            Vector3 heading = new Vector3(step.x - transform.position.x, 0f, step.z - transform.position.z);
            if (heading.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.LookRotation(heading);
            transform.position = step;
            if (Vector3.Distance(step, target) <= 1e-3f)
                hasPath = false;
        }
    }
}
