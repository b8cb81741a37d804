/*
 * Destroys its GameObject once _lifeTime seconds have passed, unless a collider tagged "Pan"
 * entered its trigger first; after that touch the object stays for good.
 */
using UnityEngine;

namespace Game.Scripts
{
    public class AutoDestroy : MonoBehaviour
    {
        [SerializeField] private float _lifeTime = 5f;
        private float _timer;
        private bool _isUsed;

        private void Awake()
        {
            _isUsed = false;
            _timer = _lifeTime;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Pan"))
            {
                _isUsed = true;
            }
        }

        private void Update()
        {
            _timer -= Time.deltaTime;

            // The timer keeps running below zero after the pan touch, so _isUsed alone decides
            // whether the object survives.
            if (_timer <= 0f && !_isUsed)
            {
                Destroy(gameObject);
            }
        }
    }
}
