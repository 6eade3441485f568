using System;

namespace GameDataEditor
{
    /// <summary>
    /// all field types
    /// </summary>
    [Flags]
    public enum BasicFieldType
    {
        /// <summary>
        /// when field type is not defined
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// when field type is bool
        /// </summary>
        Bool = 1 << 0,
        /// <summary>
        /// when field type is int
        /// </summary>
        Int = 1 << 1,
        /// <summary>
        /// when field type is float
        /// </summary>
        Float = 1 << 2,
        /// <summary>
        /// when field type is string
        /// </summary>
        String = 1 << 3,
        /// <summary>
        /// when field type is vector2
        /// </summary>
        Vector2 = 1 << 4,
        /// <summary>
        /// when field type is vector3
        /// </summary>
        Vector3 = 1 << 5,
        /// <summary>
        /// when field type is vector4
        /// </summary>
        Vector4 = 1 << 6,
        /// <summary>
        /// when field type is Color
        /// </summary>
        Color = 1 << 7,
        /// <summary>
        /// when field type is GameObject
        /// </summary>
        GameObject = 1 << 8,
        /// <summary>
        /// when field type is Texture2D
        /// </summary>
        Texture2D = 1 << 9,
        /// <summary>
        /// when field type is material
        /// </summary>
        Material = 1 << 10,
        /// <summary>
        /// when field type is AudioClip
        /// </summary>
        AudioClip = 1 << 11,
    }
}
