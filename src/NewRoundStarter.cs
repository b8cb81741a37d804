/*
 * Relays the closing of the end-of-round panel into the static OnRoundStarted event, which
 * BurgerStack uses to clear the stack for the next round.
 */
using System;
using UnityEngine;
using Game.Scripts;
public class NewRoundStarter : MonoBehaviour
{
    [SerializeField] private CustomerOrchestrator _customerOrchestrator;
    
    public static event Action OnRoundStarted;
    


    private void OnEnable()
    {
        CloseRoundPanel.CloseEndRoundPanel += NextRound;
    }

    private void OnDisable()
    {
        CloseRoundPanel.CloseEndRoundPanel -= NextRound;
    }

    public void NextRound()
    {
        OnRoundStarted?.Invoke();
        Debug.Log("NextRound");
    }
}
