/*
 * Broadcasts the end of a round through a static event and holds the ingredient count that
 * triggers a loss.
 */
using System;
using UnityEngine;

public class RoundCloser : MonoBehaviour
{
    public static event Action OnRoundEnded;
    
    [SerializeField]
    private int _numberOfIngredientsForLoss = 12;

    public int NumberOfIngredientsForLoss => _numberOfIngredientsForLoss;

    public void EndRound()
    {
        OnRoundEnded?.Invoke();
        Debug.Log("RoundClosed");
    }
}
