// A replacement of the framework that src/ is built on: the attributes that mark how a member of a
// ParamObject is treated, and the axis dimension types.
using System;

namespace RobsonDefines
{
    /// <summary>
    /// Stored and restored, and a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ParamAttribute : Attribute
    {
    }

    /// <summary>
    /// Stored and restored only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PersistOnlyAttribute : Attribute
    {
    }

    /// <summary>
    /// Reachable, not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AccessAttribute : Attribute
    {
    }

    /// <summary>
    /// Reachable only, not stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AccessOnlyAttribute : Attribute
    {
    }

    /// <summary>
    /// Listed in reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReportAttribute : Attribute
    {
    }

    public enum DimensionTypes
    {
        DimensionTypeOrdinate,
        DimensionTypeWavelength
    }
}
