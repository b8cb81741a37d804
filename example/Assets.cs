// The project's assets, made in code as its asset files would be: blank art, sounds and splash video,
// the audio mixer, one IngredientStructure and prefab per ingredient, and the two databases.
using System;
using System.Linq;
using Game.Scripts;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Video;

public class Assets
{
    /// <summary>
    /// Host.Show reads each of these names back from the mixer with GetFloat and prints them in
    /// this order.
    /// </summary>
    public static readonly string[] MixerParameters = { "MasterVolume", "MusicVolume", "SFXVolume" };

    /// <summary>
    /// The mixer is built from the same names, so any parameter added here is both exposed by the
    /// mixer and printed by Host.
    /// </summary>
    public readonly AudioMixer Mixer = new AudioMixer(MixerParameters);
    /// <summary>
    /// Host prints a playing video's time against this clip length in seconds, so the splash plays
    /// for 3 seconds.
    /// </summary>
    public readonly VideoClip Splash = new VideoClip { name = "splash", length = 3 };
    public readonly AudioClip Click = Clip("click");
    public readonly AudioClip RotatePaper = Clip("rotatePaper");
    public readonly AudioClip Continue = Clip("continue");
    public readonly AudioClip SwapPanel = Clip("swapEndPanel");
    /// <summary>
    /// Field initializers run before the constructor body, so both databases exist, still empty,
    /// when the constructor fills them.
    /// </summary>
    public readonly IngredientsDataBase Ingredients = ScriptableObject.CreateInstance<IngredientsDataBase>();
    public readonly BurgerRecipesDatabase Recipes = ScriptableObject.CreateInstance<BurgerRecipesDatabase>();

    public Assets()
    {
        // One structure is made per enum value except None, in value order. This runs before any
        // Recipe call because Recipe looks its ingredients up in this list.
        Ingredients.Ingredients = Enum.GetValues(typeof(BurgerIngredientType)).Cast<BurgerIngredientType>()
            .Where(type => type != BurgerIngredientType.None).Select(Ingredient).ToList();
        // Recipes are added to the database in call order: two Easy, two Normal, two Hard. The
        // longest have seven pieces, which fits the seven pattern slots that Scenes.Game lays out.
        Recipe("Hamburger", Difficulties.Easy, "BottomBun Patty TopBun");
        Recipe("CheeseToast", Difficulties.Easy, "BottomBun Cheese TopBun");
        Recipe("Cheeseburger", Difficulties.Normal, "BottomBun Patty Cheese TopBun");
        Recipe("FishBurger", Difficulties.Normal, "BottomBun Lettuce Fish Ketchup TopBun");
        Recipe("BigBurger", Difficulties.Hard, "BottomBun Ketchup Patty Cheese Lettuce Tomato TopBun");
        Recipe("DoubleBurger", Difficulties.Hard, "BottomBun Patty Cheese Patty Pickle Onion TopBun");
    }

    public static Sprite Sprite(string name) => new Sprite { name = name };

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    private void Recipe(string name, Difficulties difficulty, string ingredients)
    {
        var recipe = ScriptableObject.CreateInstance<BurgerRecipe>();
        recipe.name = name;
        recipe.difficulties = difficulty;
        // Each space-separated word must equal a BurgerIngredientType name exactly, since First
        // throws InvalidOperationException when nothing matches. A word given twice, as Patty in
        // DoubleBurger, gives the same structure instance twice.
        recipe.Recipe = ingredients.Split(' ')
            .Select(type => Ingredients.Ingredients.First(ingredient => ingredient.Ingredients.Type.ToString() == type)).ToList();
        Recipes._recipes.Add(recipe);
    }

    private static IngredientStructure Ingredient(BurgerIngredientType type)
    {
        var structure = ScriptableObject.CreateInstance<IngredientStructure>();
        structure.name = type.ToString();
        // The icon sprite gets an Icon suffix, for example PattyIcon. The prefab is handed the
        // structure that is being built, so each piece's Ingredient component points back to it.
        structure.Ingredients = new IngredientPrefabEntry { Type = type, Icon = Sprite(type + "Icon"), Prefab = Prefab(type, structure) };
        return structure;
    }

    /// <summary>
    /// A piece half a unit high; its top catcher sits just above it, where the next piece lands.
    /// </summary>
    private static GameObject Prefab(BurgerIngredientType type, IngredientStructure structure)
    {
        var piece = new GameObject(type.ToString());
        piece.AddComponent<SpriteRenderer>().sprite = Sprite(type.ToString());
        piece.AddComponent<Rigidbody2D>();
        // The collider is 0.5 high, so the piece reaches 0.25 above and below its centre.
        piece.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.5f);
        // At 0.35 and 0.2 high, the catcher spans 0.25 to 0.45, which starts exactly at the
        // piece's top edge of 0.25. Scenes.Game puts the pan's BasePoint at the same 0.35.
        var top = Scenes.Part("TopCatcher", piece, new Vector3(0f, 0.35f, 0f));
        top.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.2f);
        // Fields are set by name through Scenes.Add, so a misspelled name throws
        // MissingFieldException. _isTopBun is true only for the TopBun piece.
        Scenes.Add<Ingredient>(piece,
            "IngredientSO", structure,
            "topCatcher", top.AddComponent<IngredientCatcher>(),
            "_move", piece.AddComponent<IngredientMover>(),
            "_isTopBun", type == BurgerIngredientType.TopBun);
        piece.AddComponent<AutoDestroy>();
        return piece;
    }
}
