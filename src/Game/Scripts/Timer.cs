/*
 * Counts down _startTime seconds when CustomerOrchestrator requests it. It shows the rounded-up
 * whole seconds and plays a pop animation each time the shown number changes, with an extra shake
 * on 1. At zero it hides itself, plays the start label and raises OnTimerEnded, which starts
 * ingredient spawning and re-sends the current recipe.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Game.Scripts
{
    public class Timer : MonoBehaviour
    {
        public event System.Action OnTimerEnded;

        [SerializeField] private CustomerOrchestrator _customerOrchestrator;
        [SerializeField] private TextMeshProUGUI _timerLabel;
        [SerializeField] private CanvasGroup _timerCanvasGroup;

        [SerializeField] private StartLabelAnimator _startLabelAnimator;

        [SerializeField] private float _startTime = 3f;

        private float _currentTime;
        private bool _isRunning;
        private int _lastDisplayedValue;

        private void OnEnable()
        {
            _customerOrchestrator.OnTimerStartRequested += StartTimer;
        }

        private void OnDisable()
        {
            _customerOrchestrator.OnTimerStartRequested -= StartTimer;
        }

        private void Awake()
        {
            HideTimerInstant();
        }

        private void Update()
        {
            if (!_isRunning)
                return;

            _currentTime -= Time.deltaTime;

            if (_currentTime <= 0f)
            {
                // The timer is clamped and stopped before the event fires, so later frames return
                // early and OnTimerEnded fires once per start.
                _currentTime = 0f;
                _isRunning = false;

                _timerLabel.text = "0";
                HideTimerInstant();

                _startLabelAnimator.Play();
                OnTimerEnded?.Invoke();
                // Returning here skips the display step, so "0" is set but never animated; the
                // timer is already hidden anyway.
                return;
            }

            // Rounding up shows the seconds still running: 2.4 s left shows 3, 1.9 s shows 2. A
            // 3-second timer therefore shows 3, 2 and 1.
            int currentDisplayValue = Mathf.CeilToInt(_currentTime);

            if (currentDisplayValue != _lastDisplayedValue)
            {
                _lastDisplayedValue = currentDisplayValue;
                AnimateTimerValue(currentDisplayValue);
            }
        }

        private void StartTimer()
        {
            _startLabelAnimator.HideInstant();

            _currentTime = _startTime;
            _isRunning = true;

            ShowTimerInstant();

            // Seeding the last value means the first Update does not animate the starting number
            // again.
            _lastDisplayedValue = Mathf.CeilToInt(_currentTime);
            _timerLabel.text = _lastDisplayedValue.ToString();

            _timerLabel.transform.DOKill();
            _timerLabel.transform.localScale = Vector3.one;
        }
        
        private void AnimateTimerValue(int value)
        {
            _timerLabel.text = value.ToString();
            
            // Stopping earlier scale tweens and resetting the scale keeps quick number changes
            // from stacking growth on a label that is still enlarged.
            _timerLabel.transform.DOKill();
            _timerLabel.transform.localScale = Vector3.one;
            
            Sequence seq = DOTween.Sequence();
            
            seq.Append(_timerLabel.transform.DOScale(1.25f, 0.12f).SetEase(Ease.OutBack));
            seq.Append(_timerLabel.transform.DOScale(1f, 0.1f).SetEase(Ease.InOutSine));

            if (value == 1)
            {
                // Join attaches these to the last appended tween, so on the final second the shake
                // and tilt run while the label settles back to scale 1.
                seq.Join(_timerLabel.transform.DOShakeScale(0.2f, 0.15f, 10, 90f, true));
                seq.Join(_timerLabel.transform.DOPunchRotation(new Vector3(0f, 0f, 8f), 0.2f, 8, 0.8f));
            }
        }

        private void ShowTimerInstant()
        {
            _timerCanvasGroup.alpha = 1f;
            // While shown, the timer neither takes input nor blocks raycasts, so clicks pass
            // through to what lies beneath.
            _timerCanvasGroup.interactable = false;
            _timerCanvasGroup.blocksRaycasts = false;
        }

        private void HideTimerInstant()
        {
            _timerCanvasGroup.alpha = 0f;
            _timerCanvasGroup.interactable = false;
            _timerCanvasGroup.blocksRaycasts = false;
        }
    }
}
