using UnityEngine;

namespace JalteVex.Garvavik {
    // Slim copies of the engine's colour and rotation types, in the style of slimVector2/3/4 in
    // PersistEnvironment.cs. PersistEnvironment.TransferFieldValues copies the fields by name, so
    // each slim type uses the engine type's field names and field types.

    public struct slimColor {
        public float r;
        public float g;
        public float b;
        public float a;

        public static implicit operator Color(slimColor value) {
            return new Color(value.r, value.g, value.b, value.a);
        }

        public static implicit operator slimColor(Color value) {
            return new slimColor() { r = value.r, g = value.g, b = value.b, a = value.a };
        }
    }

    public struct slimColor32 {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public static implicit operator Color32(slimColor32 value) {
            return new Color32(value.r, value.g, value.b, value.a);
        }

        public static implicit operator slimColor32(Color32 value) {
            return new slimColor32() { r = value.r, g = value.g, b = value.b, a = value.a };
        }
    }

    public struct slimQuaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public static implicit operator Quaternion(slimQuaternion value) {
            return new Quaternion(value.x, value.y, value.z, value.w);
        }

        public static implicit operator slimQuaternion(Quaternion value) {
            return new slimQuaternion() { x = value.x, y = value.y, z = value.z, w = value.w };
        }
    }
}
