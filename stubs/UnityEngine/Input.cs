// Stand-in for Unity's engine: input from the keys that the host says are down in this frame.
namespace UnityEngine
{
    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Escape,
        Mouse0,
    }

    public static class Input
    {
        static bool GetKey(KeyCode key) => Engine.keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key) && !Engine.lastKeys.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !Engine.keys.Contains(key) && Engine.lastKeys.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static float GetAxisRaw(string axisName)
        {
            // Any name other than "Horizontal" reads the vertical keys in this stub, where Unity
            // throws for an axis that is not set up.
            bool horizontal = axisName == "Horizontal";
            bool plus = horizontal ? GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) : GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow);
            bool minus = horizontal ? GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) : GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow);
            return (plus ? 1f : 0f) - (minus ? 1f : 0f);
        }
    }
}
