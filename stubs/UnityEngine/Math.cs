// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Color, Mathf, Random), with the
// members that src/, example/ and the other stand-ins call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => default;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        /// <summary>
        /// Trailing zeros are dropped here, so (100, 50) prints as "(100, 50)", unlike Unity, whose
        /// ToString pads each component to a fixed number of decimals.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// A critically damped spring toward the target over Time.deltaTime; it settles in about
        /// smoothTime and stands still while time is stopped.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // Unlike Unity's SmoothDamp, this stub takes no maxSpeed or deltaTime argument and
            // applies no speed clamp. It uses the exact exponential where Unity uses a polynomial
            // approximation, and it has no check that stops the result from passing the target.
            var omega = 2f / Math.Max(0.0001f, smoothTime);
            var decay = (float)Math.Exp(-omega * Time.deltaTime);
            var change = current - target;
            var push = (currentVelocity + change * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - push * omega) * decay;
            return target + (change + push) * decay;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    /// <summary>
    /// Holds Euler angles in degrees: nothing here composes rotations, so no real quaternion is kept.
    /// </summary>
    public struct Quaternion
    {
        private Vector3 _euler;

        public static Quaternion identity => default;
        public Vector3 eulerAngles => _euler;

        public static Quaternion Euler(Vector3 euler) =>
            new Quaternion { _euler = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };

        private static float Wrap(float degrees) => ((degrees % 360f) + 360f) % 360f;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f);

        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Log10(float f) => (float)Math.Log10(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        /// <summary>
        /// Halves round to the even number, as Math.Round does.
        /// </summary>
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : Source.Next(minInclusive, maxExclusive);
    }
}
