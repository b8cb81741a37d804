/*
 * Exposes the object's own Transform through the SpawnRoot property.
 */
using UnityEngine;

namespace Game.Scripts
{
    public class SpawnPoint : MonoBehaviour
    {
        public Transform SpawnRoot => transform;
    }
}
