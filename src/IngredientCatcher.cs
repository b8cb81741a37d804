/*
 * A trigger zone that passes each unstacked ingredient touching it to the burger stack set through
 * Initialize.
 */
using UnityEngine;

public class IngredientCatcher : MonoBehaviour
{
    private BurgerStack _burgerStack;

    public void Initialize(BurgerStack burgerStack)
    {
        _burgerStack = burgerStack;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Does nothing until Initialize has been called. Ingredient calls it only when a top
        // catcher is assigned.
        if (_burgerStack == null)
        {
            return;
        }

        Ingredient ingredient = other.GetComponent<Ingredient>();

        if (ingredient == null || ingredient.IsStacked)
        {
            return;
        }

        _burgerStack.AddIngredient(ingredient);
    }
}
