/*
 * Builds the burger by placing each added ingredient on top of the last and tracking stack height,
 * draw order and count. It asks the round closer to end the round on a top bun or when the count
 * reaches its loss limit. A new round destroys the stacked objects and resets the counters.
 */
using UnityEngine;

public class BurgerStack : MonoBehaviour
{
    [SerializeField]
    private Transform basePoint;
    [SerializeField]
    private Transform stackRoot;
    [SerializeField]
    private RoundCloser roundCloser;

    private SpriteRenderer _spriteRenderer;
    public int CurrentIngredients;

    private float _currentHeight;
    
    /// <summary>
    /// Starts at 2 and rises by one per ingredient, so each new piece draws over the ones below it.
    /// </summary>
    private int _currentSortingOrder = 2;

    private void OnEnable()
    {
        RoundCloser.OnRoundEnded += ResetCurrentIngredients;
        NewRoundStarter.OnRoundStarted += ClearIngredientsStack;
    }

    private void OnDisable()
    {
        RoundCloser.OnRoundEnded -= ResetCurrentIngredients;
        NewRoundStarter.OnRoundStarted -= ClearIngredientsStack;
    }

    public void AddIngredient(Ingredient ingredient)
    {
        if (ingredient == null || ingredient.IsStacked)
            return;

        // Each piece sits at the base plus the summed StackHeight of the pieces before it.
        var worldPos = basePoint.position + Vector3.up * _currentHeight;

        ingredient.Stack(stackRoot, worldPos);
        ingredient.Initialize(this);
        _spriteRenderer = ingredient.GetComponent<SpriteRenderer>();
        if (_spriteRenderer != null)
        {
            _spriteRenderer.sortingOrder = _currentSortingOrder;
            _currentSortingOrder++;
        }

        CurrentIngredients++;
        _currentHeight += ingredient.StackHeight;

        if (ingredient.IsTopBun)
        {
            roundCloser.EndRound();
            return;
        }

        // Example: with the default limit of 12, the twelfth ingredient that is not a top bun ends
        // the round.
        if (CurrentIngredients >= roundCloser.NumberOfIngredientsForLoss)
        {
            roundCloser.EndRound();
        }
    }

    private void ResetCurrentIngredients()
    {
        CurrentIngredients = 0;
    }

    private void ClearIngredientsStack()
    {
        for (var i = stackRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(stackRoot.GetChild(i).gameObject);
        }
        CurrentIngredients = 0;
        _currentHeight = 0f;
        _currentSortingOrder = 2;
    }
}
