/*
 * Slides this object along X by the mouse's horizontal movement, with the cursor locked and hidden
 * from Start until the component is disabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PanMover : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField]
    private float sensitivity = 0.02f;
    [SerializeField]
    private float minX = -3f;
    [SerializeField]
    private float maxX = 3f;

    [Header("Smoothing")]
    [SerializeField]
    private bool useSmoothMovement = true;
    [SerializeField]
    private float smoothTime = 0.08f;

    private Vector3 _targetPosition;
    private Vector3 _velocity;

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        _targetPosition = transform.position;
    }

    void Update()
    {
        Move();
    }

    private void Move()
    {
        if (Mouse.current == null) return;
        
        float mouseX = Mouse.current.delta.ReadValue().x;
        
        // The delta already covers the movement since the last frame, so it isn't scaled by time;
        // for example, 50 px × 0.02 moves the target 1 unit.
        _targetPosition += Vector3.right * (mouseX * sensitivity);
        
        // Clamping the target rather than the position means pushing past an edge builds up
        // nothing that has to be undone.
        _targetPosition.x = Mathf.Clamp(_targetPosition.x, minX, maxX);

        // Only X is driven; Y and Z follow the transform, so SmoothDamp leaves them alone.
        _targetPosition.y = transform.position.y;
        _targetPosition.z = transform.position.z;

        if (useSmoothMovement)
        {
            transform.position = Vector3.SmoothDamp(
                transform.position,
                _targetPosition,
                ref _velocity,
                smoothTime);
        }
        else
        {
            transform.position = _targetPosition;
        }
    }

    void OnDisable()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
