using System;

/// <summary>
/// Inspector mark: the field must be assigned.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class RedNullAttribute : Attribute
{
}
