/*
 * ScriptableObject data for burgers. A BurgerRecipe is a difficulty plus an ordered list of
 * IngredientStructure assets. Each of those wraps an IngredientPrefabEntry with a type, a prefab
 * and an icon. BurgerRecipesDatabase holds the recipes to choose from; IngredientsDataBase holds
 * the ingredients the spawner may create.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Scripts
{
    [CreateAssetMenu(fileName = "BurgerRecipe", menuName = "Game/Burger Recipe")]
    public class BurgerRecipe : ScriptableObject
    {
        public Difficulties difficulties;
        /// <summary>
        /// Order matters: pan contents are scored position by position against this list, and its
        /// Count is the round's maximum number of correct ingredients.
        /// </summary>
        public List<IngredientStructure> Recipe = new List<IngredientStructure>();
    }

    [System.Serializable]
    public class IngredientPrefabEntry
    {
        /// <summary>
        /// Type is the field compared when scoring, so two entries with the same Type count as the
        /// same ingredient.
        /// </summary>
        public BurgerIngredientType Type;
        public GameObject Prefab;
        public Sprite Icon;
    }

    [CreateAssetMenu(fileName = "IngredientPrefabDatabase", menuName = "Game/Ingredient Prefab Database")]
    public class BurgerRecipesDatabase : ScriptableObject
    {
        public List<BurgerRecipe> _recipes = new List<BurgerRecipe>();
    }

    [CreateAssetMenu(fileName = "Ingredients DataBase", menuName = "Game/Ingredient DataBase")]
    public class IngredientsDataBase : ScriptableObject
    {
        public List<IngredientStructure> Ingredients;
    }

    [CreateAssetMenu(fileName = "Ingredient", menuName = "Game/Ingredient")]
    public class IngredientStructure : ScriptableObject
    {

        public IngredientPrefabEntry Ingredients;
    }

}
