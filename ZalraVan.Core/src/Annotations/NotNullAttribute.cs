using System;

namespace ZalraVan.Core.Annotations;

/// <summary>
/// Marks a parameter that must not be null.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue)]
public sealed class NotNullAttribute : Attribute
{
}
