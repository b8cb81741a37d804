/*
 * Represents a falling ingredient that can join a burger stack. Initialize hands the stack to an
 * optional catcher on top of this ingredient, so later ingredients that land on it are also added
 * to the stack. Stack freezes the ingredient in place: it stops the mover, zeroes physics, makes
 * the body kinematic, disables the collider and parents the ingredient at the given world
 * position.
 */
using Game.Scripts;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class Ingredient : MonoBehaviour
{
    [SerializeField]
    private float stackHeight = 0.5f;
    public IngredientStructure IngredientSO;

    [SerializeField]
    private IngredientCatcher topCatcher;

    [SerializeField]
    private IngredientMover _move;  

    [SerializeField]  
    private bool _isTopBun;

    private Rigidbody2D _rigidbody;

    private Collider2D _collider;

    public float StackHeight => stackHeight;

    public bool IsStacked { get; private set; }

    public bool IsTopBun => _isTopBun;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _collider = GetComponent<Collider2D>();
    }

    public void Initialize(BurgerStack burgerStack)
    {
        if (topCatcher != null)
        {
            topCatcher.Initialize(burgerStack);
        }
    }

    public void Stack(Transform parent, Vector3 worldPosition)
    {
        // Guard that makes Stack run at most once per ingredient; the catchers also skip
        // ingredients already marked as stacked.
        if (IsStacked)
        {
            return;
        }

        if(_move!=null)
        {
            _move.StopMove();
        }    

        IsStacked = true;

        _rigidbody.linearVelocity = Vector2.zero;
        _rigidbody.angularVelocity = 0f;
        // A kinematic body with its collider disabled is no longer moved by physics and no longer
        // enters catcher triggers.
        _rigidbody.bodyType = RigidbodyType2D.Kinematic;
        _collider.enabled = false;

        transform.SetParent(parent);
        transform.position = worldPosition;
        // Rotation is reset so every stacked piece sits level whatever spin it had while falling.
        transform.rotation = Quaternion.identity;
    }
}
