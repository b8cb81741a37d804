// Stand-in for Unity's Input System (UnityEngine.InputSystem): one mouse and one keyboard, fed by the
// host; what is fed holds for the next frame.
namespace UnityEngine.InputSystem
{
    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue() => value;
    }

    public class KeyControl
    {
        public bool wasPressedThisFrame { get; internal set; }
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public Vector2Control delta { get; } = new Vector2Control();
        public Vector2Control position { get; } = new Vector2Control();

        /// <summary>
        /// Moves by `pixels` during the next frame; the pointer stays on the screen.
        /// </summary>
        public void Move(Vector2 pixels)
        {
            delta.value = pixels;
            var moved = position.value + pixels;
            position.value = new Vector2(Mathf.Clamp(moved.x, 0f, Screen.width), Mathf.Clamp(moved.y, 0f, Screen.height));
        }

        internal void EndFrame() => delta.value = Vector2.zero;

        internal void Reset()
        {
            EndFrame();
            position.value = new Vector2(Screen.width, Screen.height) / 2f;
        }
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public KeyControl escapeKey { get; } = new KeyControl();

        /// <summary>
        /// Escape counts as pressed during the next frame.
        /// </summary>
        public void PressEscape() => escapeKey.wasPressedThisFrame = true;

        internal void EndFrame() => escapeKey.wasPressedThisFrame = false;
    }
}
