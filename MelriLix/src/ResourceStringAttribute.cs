using System;

/// <summary>
/// Names the localized text resource (a string key such as "gent_alarm_types_Alarm") that belongs
/// to an enum member.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ResourceStringAttribute : Attribute
{
    public string Name { get; }

    public ResourceStringAttribute(string name)
    {
        Name = name;
    }
}
