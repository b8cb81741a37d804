/*
 * A trigger whose BurgerStack is assigned in the inspector. It adds any unstacked ingredient that
 * touches it, and needs no Initialize call.
 */
using UnityEngine;

public class PanCatcher:MonoBehaviour
{
    [SerializeField] private BurgerStack burgerStack;

    private void OnTriggerEnter2D(Collider2D other)
    {
        Ingredient ingredient = other.GetComponent<Ingredient>();

        if(ingredient == null || ingredient.IsStacked)
        {
            return;
        }

        burgerStack.AddIngredient(ingredient);
    }
}
