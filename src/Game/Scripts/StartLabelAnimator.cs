/*
 * Plays the "START!!!" label effect. The label fades and scales in, then punches, shakes and
 * flashes red, then fades and shrinks out. At the end it returns to a hidden base pose and calls
 * an optional callback. Awake records the anchored position and hides the label. HideInstant stops
 * a running sequence and snaps back to that hidden pose. Timer calls HideInstant when a countdown
 * starts and Play when it reaches zero.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Game.Scripts
{
    public class StartLabelAnimator : MonoBehaviour
    {
        [Header("Animation Settings")]
        [SerializeField] private float _showDuration = 0.15f;
        [SerializeField] private float _shakeDuration = 0.6f;
        [SerializeField] private float _fadeDuration = 0.25f;
        [SerializeField] private float _startScale = 0.3f;
        [SerializeField] private float _targetScale = 1.2f;
        [SerializeField] private TextMeshProUGUI _startLabel;
        [SerializeField] private CanvasGroup _canvasGroup;

        private RectTransform _rectTransform;
        private Vector2 _baseAnchoredPosition;
        private Vector3 _baseScale;
        private Quaternion _baseRotation;
        private Sequence _sequence;

        private void Awake()
        {
            _rectTransform = _startLabel.rectTransform;
            _baseAnchoredPosition = _rectTransform.anchoredPosition;
            // Scale and rotation are fixed to one and identity, not read from the transform, so
            // every reset returns to those values.
            _baseScale = Vector3.one;
            _baseRotation = Quaternion.identity;
            
            HideInstant();
        }

        public void Play(Action onComplete = null)
        {
            // Killing the earlier sequence and the tweens on all three targets lets a replay restart
            // cleanly instead of blending with an animation still running.
            _sequence?.Kill();
            _rectTransform.DOKill();
            _canvasGroup.DOKill();
            _startLabel.DOKill();

            _rectTransform.anchoredPosition = _baseAnchoredPosition;
            // The label starts at _startScale (0.3 by default) and pops past full size to
            // _targetScale (1.2) with an overshooting ease.
            _rectTransform.localScale = Vector3.one * _startScale;
            _rectTransform.localRotation = Quaternion.identity;
            _canvasGroup.alpha = 0f;
            _startLabel.text = "START!!!";
            _startLabel.color = Color.white;

            Sequence sequence = _sequence = DOTween.Sequence();

            sequence.Append(_canvasGroup.DOFade(1f, _showDuration));
            sequence.Join(_rectTransform.DOScale(_targetScale, _showDuration).SetEase(Ease.OutBack));
            // Join places each following tween at the start of this punch, so the punch, shake,
            // rotation and red flashing run together. This phase lasts as long as its longest
            // tween: 0.6 s with defaults.
            sequence.Append(_rectTransform.DOPunchScale(new Vector3(0.35f, 0.35f, 0f), 0.35f, 8, 0.8f));
            sequence.Join(_rectTransform.DOShakeAnchorPos(_shakeDuration, new Vector2(18f, 10f), 25, 90f));
            sequence.Join(_rectTransform.DOShakeRotation(_shakeDuration, new Vector3(0f, 0f, 10f), 25));
            // Eight 0.07 s yoyo loops take 0.56 s; an even loop count ends back at white.
            sequence.Join(_startLabel.DOColor(Color.red, 0.07f).SetLoops(8, LoopType.Yoyo));
            sequence.AppendInterval(0.1f);
            sequence.Append(_canvasGroup.DOFade(0f, _fadeDuration));
            // With default values the whole sequence lasts 0.15 + 0.6 + 0.1 + 0.25 = 1.1 seconds.
            sequence.Join(_rectTransform.DOScale(0.85f, _fadeDuration).SetEase(Ease.InSine));
            // If a later Play or HideInstant kills this sequence first, this callback, and with it
            // onComplete, does not run.
            sequence.OnComplete(() =>
            {
                _startLabel.color = Color.white;
                _rectTransform.anchoredPosition = _baseAnchoredPosition;
                _rectTransform.localScale = _baseScale;
                _rectTransform.localRotation = _baseRotation;
                _canvasGroup.alpha = 0f;
                onComplete?.Invoke();
            });
        }
        
        public void HideInstant()
        {
            _sequence?.Kill();
            _canvasGroup.alpha = 0f;
            _startLabel.color = Color.white;
            _rectTransform.anchoredPosition = _baseAnchoredPosition;
            _rectTransform.localScale = _baseScale;
            _rectTransform.localRotation = _baseRotation;
        }
    }
}
