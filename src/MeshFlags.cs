/*
 * Bit flags for mesh parts; Seed combines Color, Speed and Surface, while All combines all five
 * single flags.
 */
using System;

[Flags]
public enum MeshFlags
{
    None = 0,
    Generator = 1 << 0,
    Count = 1 << 1,
    Color = 1 << 2,
    Speed = 1 << 3,
    Surface = 1 << 4,
    Seed = Color | Speed | Surface,
    All = Generator | Count | Color | Speed | Surface
}
