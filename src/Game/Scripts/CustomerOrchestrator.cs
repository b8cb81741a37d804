/*
 * Picks a random burger recipe for the current difficulty, shows one random customer and fills the
 * pattern sprites with the recipe's ingredient icons, then raises OnRecipeSelected and
 * OnTimerStartRequested. Init does this once at Start. Each NewRoundStarter.OnRoundStarted plays a
 * tween that moves the customer group by _openPosition, swaps customer and recipe at the turning
 * point, and moves it back. Difficulty changes from ScorePerRound only take effect at the next
 * recipe choice. When the Timer ends, the same recipe is raised again through OnRecipeSelected.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Game.Scripts.ScoreSystem;

namespace Game.Scripts
{
    public class CustomerOrchestrator : MonoBehaviour, IGameStartListener
    {
        public event Action<BurgerRecipe> OnRecipeSelected;
        public event Action OnTimerStartRequested;

        [Header("Customers visual")]
        [SerializeField] private List<GameObject> _customers;
        private GameObject _currentCustomer;

        [Header("Pattern")]
        [SerializeField] private List<SpriteRenderer> _patternImages;

        [SerializeField] private BurgerRecipesDatabase _burgerRecipesDatabase;
        private BurgerRecipe _currentBurgerRecipe;

        [Header("Difficulty")]
        [SerializeField] private Difficulties _currentDifficulty = Difficulties.Normal;

        private Timer _timer;

        [Header("Animator")] [SerializeField] private GameObject _customerAll;
        [SerializeField] [Tooltip("На сколько поднять")] private Vector3 _openPosition = new Vector3(0, -5.3f, 0);
        [SerializeField] [Tooltip("Скорость анимации")] private float _duration = 1.5f;
        [SerializeField] [Tooltip("Объект поднят?")] private bool _isRotate;

        private Tween _customerTween;
        private Vector3 _initialPosition;

        public BurgerRecipe CurrentBurgerRecipe => _currentBurgerRecipe;
        public Difficulties CurrentDifficulty => _currentDifficulty;

        private void Start()
        {
            // Captured before any tween runs, so every round returns the group to this rest
            // position.
            _initialPosition = _customerAll.transform.localPosition;
            Init();
        }

        private void OnEnable()
        {
            NewRoundStarter.OnRoundStarted += StartCustomers;
            ScorePerRound.OnDifficultyChanged += ChangeDifficulty;
        }

        private void OnDisable()
        {
            NewRoundStarter.OnRoundStarted -= StartCustomers;
            ScorePerRound.OnDifficultyChanged -= ChangeDifficulty;

            // _timer is only set in Init, so it may still be null if Start never ran.
            if (_timer != null)
            {
                _timer.OnTimerEnded -= InvokeBurgerRecipeSelection;
            }
        }

        public void Init()
        {
            ResetCustomer();

            _timer = FindObjectOfType<Timer>();

            if (_timer != null)
            {
                // Removing before adding keeps a repeated Init call from attaching the handler
                // twice, which would raise OnRecipeSelected twice per timer end.
                _timer.OnTimerEnded -= InvokeBurgerRecipeSelection;
                _timer.OnTimerEnded += InvokeBurgerRecipeSelection;
            }
            else
            {
                Debug.LogWarning("[CustomerOrchestrator] Timer not found");
            }

            // Order matters: SetPattern reads the recipe chosen here and raises the events, so the
            // timer is only asked to start once the recipe and icons are ready.
            ChooseRecipe();
            SpawnCustomer();
            SetPattern();
        }

        private void ChangeDifficulty(Difficulties newDifficulty)
        {
            _currentDifficulty = newDifficulty;
            Debug.Log($"[CustomerOrchestrator] Difficulty changed to: {_currentDifficulty}");
        }

        private void InvokeBurgerRecipeSelection()
        {
            OnRecipeSelected?.Invoke(_currentBurgerRecipe);
        }

        private void StartCustomers()
        {
            // A round start while the previous sequence is still playing stops that sequence; if
            // it is stopped before its callback, that half-finished swap never happens.
            _customerTween?.Kill();

            // The target is computed from the saved rest position, not the current one, so a
            // killed tween cannot make the offset drift. With a rest y of 0 and the default
            // offset, the group goes to y -5.3 and back, about 3 seconds in total at _duration
            // 1.5.
            Vector3 upPosition = _initialPosition + _openPosition;

            _customerTween = DOTween.Sequence()
                .Append(_customerAll.transform.DOLocalMove(upPosition, _duration)
                    .SetEase(Ease.OutBack))
                .AppendCallback(() =>
                {
                    // Runs while the group is at the offset position, between the two moves, so
                    // the new customer and pattern are swapped in before the group moves back.
                    ResetCustomer();
                    ChooseRecipe();
                    SpawnCustomer();
                    SetPattern();
                })
                .Append(_customerAll.transform.DOLocalMove(_initialPosition, _duration)
                    .SetEase(Ease.OutBack));
        }
        
        private void ResetCustomer()
        {
            for (int i = 0; i < _customers.Count; i++)
            {
                // Null entries in the list are skipped rather than dereferenced.
                if (_customers[i] != null)
                {
                    _customers[i].SetActive(false);
                }
            }
        }

        private void ChooseRecipe()
        {
            // With no usable database, the recipe becomes null; SetPattern then logs a warning and
            // raises no events.
            if (_burgerRecipesDatabase == null || _burgerRecipesDatabase._recipes == null ||
                _burgerRecipesDatabase._recipes.Count == 0)
            {
                Debug.LogError("[CustomerOrchestrator] Recipes database is empty");
                _currentBurgerRecipe = null;
                return;
            }

            List<BurgerRecipe> filteredRecipes = new List<BurgerRecipe>();

            for (int i = 0; i < _burgerRecipesDatabase._recipes.Count; i++)
            {
                BurgerRecipe recipe = _burgerRecipesDatabase._recipes[i];

                // Null entries and recipes of other difficulties are left out of the pool.
                if (recipe != null && recipe.difficulties == _currentDifficulty)
                {
                    filteredRecipes.Add(recipe);
                }
            }

            if (filteredRecipes.Count == 0)
            {
                Debug.LogWarning(
                    $"[CustomerOrchestrator] No recipes found for difficulty {_currentDifficulty}. Taking any recipe.");

                // The fallback draws from the whole database regardless of difficulty; the integer
                // Range excludes its upper bound, so 4 recipes give indices 0 to 3.
                int fallbackIndex = UnityEngine.Random.Range(0, _burgerRecipesDatabase._recipes.Count);
                _currentBurgerRecipe = _burgerRecipesDatabase._recipes[fallbackIndex];
                return;
            }

            // Every matching recipe has the same chance; with 3 matches the index is 0, 1 or 2.
            int randomIndex = UnityEngine.Random.Range(0, filteredRecipes.Count);
            _currentBurgerRecipe = filteredRecipes[randomIndex];

            Debug.Log($"[CustomerOrchestrator] Recipe selected: {_currentBurgerRecipe.name}, difficulty: {_currentBurgerRecipe.difficulties}");
        }

        private void SpawnCustomer()
        {
            if (_customers == null || _customers.Count == 0)
            {
                Debug.LogWarning("[CustomerOrchestrator] Customers list is empty");
                return;
            }

            // Each customer in the list has the same chance; ResetCustomer must run first so only
            // this one stays active.
            int customerIndex = UnityEngine.Random.Range(0, _customers.Count);
            _currentCustomer = _customers[customerIndex];
            _currentCustomer.SetActive(true);
        }

        private void DisableCustomer()
        {
            if (_currentCustomer != null)
            {
                _currentCustomer.SetActive(false);
            }
        }

        private void SetPattern()
        {
            if (_currentBurgerRecipe == null)
            {
                Debug.LogWarning("[CustomerOrchestrator] Current recipe is null");
                return;
            }

            int imageIndex = 0;

            // Images are filled from index 0 in recipe order, and the loop stops when images run
            // out, so extra recipe entries get no icon.
            for (int i = 0; i < _currentBurgerRecipe.Recipe.Count && imageIndex < _patternImages.Count; i++)
            {
                IngredientStructure ingredient = _currentBurgerRecipe.Recipe[i];

                // Skipped entries do not consume an image, so no gap appears. With 4 entries, one
                // of them null, and 5 images, images 0 to 2 get icons.
                if (ingredient == null || ingredient.Ingredients == null)
                    continue;

                _patternImages[imageIndex].sprite = ingredient.Ingredients.Icon;
                _patternImages[imageIndex].enabled = true;

                imageIndex++;
            }

            // Images left over from a longer earlier recipe are cleared and hidden; in the example
            // above these are images 3 and 4.
            for (int i = imageIndex; i < _patternImages.Count; i++)
            {
                _patternImages[i].sprite = null;
                _patternImages[i].enabled = false;
            }

            // Raised only after the icons are set, so listeners receive the recipe that is on
            // screen.
            OnRecipeSelected?.Invoke(_currentBurgerRecipe);
            OnTimerStartRequested?.Invoke();
        }
    }
}
