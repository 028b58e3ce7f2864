// replacement for the A* pathfinding package's AIPath: walks straight toward its target
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 1f;
        // stops this near the target
        public float endReachedDistance = 0.2f;
        // the destination, as A*'s destination setter would give it
        public Transform target;
        public Vector3 desiredVelocity;

        void Update()
        {
            var offset = target.position - transform.position;
            desiredVelocity = canMove && offset.magnitude > endReachedDistance ? offset.normalized * maxSpeed : new Vector3(0f, 0f, 0f);
            transform.position = transform.position + desiredVelocity * Time.deltaTime;
        }
    }
}
