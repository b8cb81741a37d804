/*
 * Records ingredients that enter the pan's trigger, in arrival order. When the round ends, it
 * counts how many match the current recipe position by position. It then passes the recipe's
 * difficulty, its length and that count to ScorePerRound.ProcessRound. The recipe arrives through
 * CustomerOrchestrator.OnRecipeSelected, and each round start clears the pan list and the count.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scripts.ScoreSystem;


namespace Game.Scripts
{
    public class PanIngredientsHandler : MonoBehaviour
    {
        [SerializeField] CustomerOrchestrator _customerOrchestrator;
        [SerializeField] ScorePerRound _scorePerRound;

        private BurgerRecipe _currentBurgerRecipe;
        private readonly List<Ingredient> _ingredientsOnPan = new List<Ingredient>();

        private int _amountOfCorrectIngredients;
        public int CorrectIngredientsCount => _amountOfCorrectIngredients;

        private void Awake()
        {
           // This lookup replaces any ScorePerRound assigned in the inspector with the first one
           // found in the scene.
           _scorePerRound = FindObjectOfType<ScorePerRound>();
        }

        private void OnEnable()
        {
            _customerOrchestrator.OnRecipeSelected += ChooseRecipe;
            RoundCloser.OnRoundEnded += OnRoundEnded;
            NewRoundStarter.OnRoundStarted += OnRoundStarted;
        }

        private void OnDisable()
        {
            _customerOrchestrator.OnRecipeSelected -= ChooseRecipe;
            RoundCloser.OnRoundEnded -= OnRoundEnded;
            NewRoundStarter.OnRoundStarted -= OnRoundStarted;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            var ingredient = other.GetComponent<Ingredient>();
            if (ingredient == null)
            {
                return;
            }
            
            // Order of arrival counts; a piece that re-enters the trigger keeps its first place.
            if (!_ingredientsOnPan.Contains(ingredient))
            {
                _ingredientsOnPan.Add(ingredient);
            }
        }

        private void OnRoundStarted()
        {
            _ingredientsOnPan.Clear();
            // Clearing here means pieces from the previous round never count toward the new
            // recipe.
            _amountOfCorrectIngredients = 0;
        }

        private void ChooseRecipe(BurgerRecipe burgerRecipe)
        {
            _currentBurgerRecipe = burgerRecipe;
        }
        
        private void OnRoundEnded()
        {
            // Counting must come first, because ProcessRound receives the freshly computed count.
            SearchCorrectIngredients();
            _scorePerRound.ProcessRound(
                _currentBurgerRecipe.difficulties,
                _currentBurgerRecipe.Recipe.Count,
                _amountOfCorrectIngredients
            );
        }

        private void SearchCorrectIngredients()
        {
            _amountOfCorrectIngredients = 0;

            if (_currentBurgerRecipe == null || _currentBurgerRecipe.Recipe == null)
            {
                return;
            }

            // Only positions present in both lists are compared. Extra pieces on the pan beyond
            // the recipe length are ignored, and missing pieces simply score nothing.
            int compareCount = Mathf.Min(_ingredientsOnPan.Count, _currentBurgerRecipe.Recipe.Count);

            for (int i = 0; i < compareCount; i++)
            {
                // Example: recipe Bun, Patty, Cheese against pan Bun, Cheese, Patty, Bun gives a
                // compareCount of 3 and only position 0 matching, so the count is 1.
                if (_ingredientsOnPan[i].IngredientSO.Ingredients.Type == _currentBurgerRecipe.Recipe[i].Ingredients.Type)
                {
                    _amountOfCorrectIngredients++;
                }
            }
        }
    }
}
