// Stand-in for Unity.Mathematics: float3, float4 and quaternion with their conversions to and from the engine's types.
using UnityEngine;

namespace Unity.Mathematics
{
    public struct float3
    {
        public float x, y, z;

        public float3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static readonly float3 zero = new float3(0f, 0f, 0f);

        public static implicit operator Vector3(float3 v) { return new Vector3(v.x, v.y, v.z); }
        public static implicit operator float3(Vector3 v) { return new float3(v.x, v.y, v.z); }
        public static float3 operator +(float3 a, float3 b) { return new float3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public override string ToString() { return "float3(" + x + "f, " + y + "f, " + z + "f)"; }
    }

    public struct float4
    {
        public float x, y, z, w;

        public float4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct quaternion
    {
        public float4 value;

        public quaternion(float x, float y, float z, float w) { value = new float4(x, y, z, w); }

        public static readonly quaternion identity = new quaternion(0f, 0f, 0f, 1f);

        public static implicit operator Quaternion(quaternion q) { return new Quaternion(q.value.x, q.value.y, q.value.z, q.value.w); }
        public static implicit operator quaternion(Quaternion q) { return new quaternion(q.x, q.y, q.z, q.w); }
    }
}
