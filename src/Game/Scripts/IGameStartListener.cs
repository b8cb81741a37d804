/*
 * Contract for objects that run their setup through one parameterless Init call.
 */
using UnityEngine;

namespace Game.Scripts
{
    public interface IGameStartListener
    {
        void Init();
    }
}
