/*
 * While active, creates a random ingredient prefab at a random spawn point every _delay seconds,
 * counted down in Update. Spawning starts when the Timer raises OnTimerEnded and stops when
 * RoundCloser raises OnRoundEnded. When more than one point exists, two spawns in a row never use
 * the same point.
 */
using UnityEngine;

namespace Game.Scripts
{
    public class ObjectSpawner : MonoBehaviour
    {
        [Header("Links")]
        [SerializeField] private Timer _timer;
        

        [Header("Settings")]
        [SerializeField] private float _delay = 1f;
    
        
        [SerializeField] private IngredientsDataBase _allIngredients;
        [SerializeField] private Transform[] _spawnPoints;

        private float _currentTime;
        private int _lastSpawnPointIndex = -1;
        private bool _isSpawning;

        private void Awake()
        {
            // Unity runs Awake before OnEnable on the same object, so the Timer is found here
            // before OnEnable subscribes to it.
            if (_timer == null)
            {
                _timer = FindObjectOfType<Timer>();
            }
        }

        private void OnEnable()
        {
            RoundCloser.OnRoundEnded += CloseSpawning;
            _timer.OnTimerEnded += StartSpawning;
        }

        private void OnDisable()
        {
            RoundCloser.OnRoundEnded -= CloseSpawning;
            _timer.OnTimerEnded -= StartSpawning;
        }

        private void CloseSpawning()
        {
            _isSpawning = false;
            Debug.Log($"Spawner close");
        }

        private void StartSpawning()
        {
            _isSpawning = true;
            // The first spawn comes one full delay after the start, not at once: with _delay 1 it
            // appears about a second after the countdown ends.
            _currentTime = _delay;
            Debug.Log($"Spawner started");
        }

        private void Update()
        {
            if (!_isSpawning)
                return;

            _currentTime -= Time.deltaTime;

            if (_currentTime <= 0f)
            {
                Spawn();
                // Resetting to _delay, rather than adding it, drops the frame's overshoot, so at
                // most one spawn happens per frame even after a long frame.
                _currentTime = _delay;
            }
        }

        private void Spawn()
        {
            // Both checks return before any random draw, so an empty setup only logs and nothing
            // is created.
            if (_allIngredients == null || _allIngredients.Ingredients.Count == 0)
            {
                Debug.LogWarning("No ingredients to spawn");
                return;
            }

            if (_spawnPoints == null || _spawnPoints.Length == 0)
            {
                Debug.LogWarning("No spawn points");
                return;
            }

            int ingredientIndex = Random.Range(0, _allIngredients.Ingredients.Count);

            int spawnPointIndex;
            
            // With a single point, the reroll loop below could never find an index different from
            // the last one, so index 0 is used directly.
            if (_spawnPoints.Length == 1)
            {
                spawnPointIndex = 0;
            }
            else
            {
                // Rerolls until the point differs from the previous one; _lastSpawnPointIndex
                // starts at -1, so the first draw is always accepted. With 2 points, spawns
                // alternate strictly.
                do
                {
                    spawnPointIndex = Random.Range(0, _spawnPoints.Length);
                }
                while (spawnPointIndex == _lastSpawnPointIndex);
            }

            _lastSpawnPointIndex = spawnPointIndex;

            // Each ingredient in the database has the same chance regardless of the current
            // recipe.
            GameObject prefab =  _allIngredients.Ingredients[ingredientIndex].Ingredients.Prefab;
            Transform point = _spawnPoints[spawnPointIndex];

            Instantiate(prefab, point.position, Quaternion.identity);

            Debug.Log($"Spawned: {prefab.name}");
        }
        
        private void StopSpawning()
        {
            _isSpawning = false;
        }
    }
}
