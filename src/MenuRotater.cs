/*
 * Flips a menu sheet between the main and settings panels when MainMenuActions raises SettingMenu.
 * A tween sequence turns the sheet to its start rotation plus _openRotation, swaps the panels at
 * that midpoint, then turns it back.
 */
using DG.Tweening;
using UnityEngine;

public class MenuRotater : MonoBehaviour
{
     [SerializeField]
     [Tooltip("На сколько повернуть лист")]
     private Vector3 _openRotation = new Vector3(0, 90f, 0);
     
     [SerializeField]
     [Tooltip("Скорость анимации")]
     private float _duration = 1.5f;
     
     [SerializeField] 
     [Tooltip("Лист перевернут?")]
     private bool _isRotate;
     [SerializeField] private GameObject mainPanel;
     [SerializeField] private GameObject settingsPanel;

     private Tween _menuTween;
     /// <summary>
     /// Captured once in Start, and every flip is computed from it, so a flip killed halfway
     /// doesn't shift later ones.
     /// </summary>
     private Vector3 _initialRotation;
     
     private void Start()
     {
         _initialRotation = transform.localEulerAngles;
         mainPanel.SetActive(true);
         settingsPanel.SetActive(false);
     }

     private void OnEnable()
     {
        MainMenuActions.SettingMenu += ShowSettingsPanel;
     }

     private void OnDisable()
     {
         MainMenuActions.SettingMenu -= ShowSettingsPanel;
     }

     private void ShowSettingsPanel()
     {
         Debug.Log("перевернул страницу");
         _menuTween?.Kill();
         // Each call toggles which panel shows, so the same event both opens and closes settings.
         _isRotate = !_isRotate;
         var target = _initialRotation + _openRotation;
         
         // With the defaults each half takes 0.75 s, and at 90° around Y a flat sheet is edge-on
         // at the moment the panels swap.
         _menuTween = DOTween.Sequence()
             .Append
             (
                 transform.DOLocalRotate(target, _duration / 2f, RotateMode.Fast)
                     .SetEase(Ease.InOutQuad))
             .AppendCallback(() =>
                 {
                     mainPanel.SetActive(!_isRotate);
                     settingsPanel.SetActive(_isRotate);
                 }
             ).Append
             (
                 transform.DOLocalRotate(_initialRotation, _duration / 2f, RotateMode.Fast)
                     .SetEase(Ease.InOutQuad)
             );
     }
}
