/*
 * Moves the object straight down at a constant speed from the moment it is enabled until StopMove
 * is called or the object is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class IngredientMover : MonoBehaviour
{
    [SerializeField] private float _moveSpeed = 10;

    private Tween _indredientTween;

    private void OnEnable()
    {
       // Speed-based and relative, so the target is 1000 units below the start and _moveSpeed is
       // units per second. At 10, covering the full distance takes 100 seconds.
       _indredientTween = transform.DOMoveY(-1000.0f,_moveSpeed)
            .SetSpeedBased()  
            .SetEase(Ease.Linear)
            .SetRelative();
    }
    public void StopMove()
    {
        // Killing only an active tween avoids acting on one that has already finished or was
        // killed.
        if(_indredientTween != null && _indredientTween.IsActive())
        {
            _indredientTween.Kill();
        }
    }   
    private void OnDisable()
    {
        if(_indredientTween != null && _indredientTween.IsActive())
        {
            _indredientTween.Kill(); 
        }
    }
}
