// Stand-in for the Unity engine, not the engine itself: the value types, input, time and randomness
// that the game's scripts call, with Unity's names and shapes. The game is seen from above: a turn is
// about Y only, and the camera maps screen x, y to world x, z.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public struct Quaternion
    {
        internal float angle; // the turn about Y, in degrees
        public static Quaternion Euler(float x, float y, float z) => new() { angle = y };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum ForceMode { Impulse, Acceleration }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static System.Random random = new();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float Range(float a, float b) => a + (b - a) * random.NextSingle();
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Set by the host (the example or a test) in place of the player's hands.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool[] mouseButtons = new bool[3];
        public static Touch[] touches = new Touch[1];
        public static bool GetMouseButton(int button) => mouseButtons[button];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public class Camera
    {
        public static Camera main = new();
        public Vector3 ScreenToWorldPoint(Vector3 position) => new(position.x, 0, position.y);
    }
}
