using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Finds the classes of an assembly that carry an attribute, e.g. the [MessageHandlerClass] classes.
/// </summary>
public static class ClassEnumerator
{
    public static List<Type> EnumerateAttribute(Assembly asm, Type attributeType, bool inherit)
    {
        List<Type> result = new List<Type>();
        foreach (Type type in asm.GetTypes())
        {
            if (type.IsClass && type.IsDefined(attributeType, inherit))
            {
                result.Add(type);
            }
        }
        return result;
    }
}
