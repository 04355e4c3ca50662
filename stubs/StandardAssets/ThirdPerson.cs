// Stand-in for Unity's Standard Assets third-person AI character: AICharacterControl drives the
// NavMeshAgent to its target; ThirdPersonCharacter is the character body it moves.
using UnityEngine;
using UnityEngine.AI;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour { }

    public class AICharacterControl : MonoBehaviour
    {
        public Transform target;
        public NavMeshAgent agent => GetComponent<NavMeshAgent>();

        void Update()
        {
            var a = agent;
            if (target != null && a != null && a.enabled) a.SetDestination(target.position);
        }

        public void SetTarget(Transform t) => target = t;
    }
}
