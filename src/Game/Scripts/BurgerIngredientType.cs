/*
 * Enumerates burger ingredient kinds: bun halves, fillings and toppings, plus a None placeholder
 * and Trash.
 */
namespace Game.Scripts
{
    public enum BurgerIngredientType
    {
        None,
        BottomBun,
        TopBun,
        Patty,
        Cheese,
        Ketchup,
        Mustard,
        Tomato,
        Lettuce,
        Onion,
        Pickle,
        Fish, 
        Trash
    }
}
