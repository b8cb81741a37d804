/*
 * Each frame, moves a UI element to the mouse position converted into the canvas's local space,
 * shifted by a hotspot offset, so it serves as an on-screen cursor.
 */
using UnityEngine;

public class CursorMoover : MonoBehaviour
{
    [SerializeField] private Canvas _canvas;
    [SerializeField] private RectTransform _cursorRect;
    [SerializeField] private Vector2 _hotspotOffset;

    void Update()
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform,UnityEngine.InputSystem.Mouse.current.position.ReadValue(),_canvas.worldCamera, out var localPoint);
        
        _cursorRect.anchoredPosition = localPoint + _hotspotOffset;
    }
}
