using System;

/// <summary>
/// Inspector mark: the member is shown for debugging.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DebugAttribute : Attribute
{
}
