// Stand-in for an inspector decoration that only the Unity Editor draws: it holds its settings
// and draws nothing.
using System;

[AttributeUsage(AttributeTargets.Field)]
public sealed class HorizontalLineAttribute : Attribute
{
    public float Thickness { get; set; }

    public float Padding { get; set; }
}
