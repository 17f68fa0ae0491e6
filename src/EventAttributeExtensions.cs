using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;
using System.Reflection;
using System.Diagnostics.Contracts;

internal static class EventAttributeExtensions
{
    /// <summary>
    /// First attribute matching attribute provider
    /// </summary>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <returns>First System.Attribute</returns>
    internal static Attribute GetEventAttribute(this IEventDefinition eventDef, Type containingCLRType, Type CLRAttributeType)
    {
        return GetEventAttribute(eventDef, containingCLRType, CLRAttributeType, false);
    }

    /// <summary>
    /// First attribute matching attribute provider
    /// </summary>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <param name="inherit">Do we include inherited attributes</param>
    /// <returns>First System.Attribute</returns>
    internal static Attribute GetEventAttribute(this IEventDefinition eventDef, Type containingCLRType, Type CLRAttributeType, bool inherit)
    {
        return GetEventAttributes(eventDef, containingCLRType, CLRAttributeType, inherit).FirstOrDefault();
    }

    /// <summary>
    /// All attributes matching attribute provider
    /// </summary>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <returns>All matching System.Attribute instances</returns>
    internal static IEnumerable<Attribute> GetEventAttributes(this IEventDefinition eventDef, Type containingCLRType, Type CLRAttributeType)
    {
        return GetEventAttributes(eventDef, containingCLRType, CLRAttributeType, false);
    }

    /// <summary>
    /// All attributes matching attribute provider
    /// </summary>
    /// <param name="CLRAttributeType">The type of the CLR attribute</param>
    /// <param name="inherit">Do we include inherited attributes</param>
    /// <returns>All matching System.Attribute instances</returns>
    internal static IEnumerable<Attribute> GetEventAttributes(this IEventDefinition eventDef, Type containingCLRType, Type CLRAttributeType, bool inherit)
    {
        // All four flags so private, public, static and instance events are all found by name.
        const BindingFlags INSTANCE_STATIC_PUBLIC_AND_NONPUBLIC = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;

        // GetEvent returns null when no event of that name exists, and the loop below then throws
        // NullReferenceException on first enumeration.
        System.Reflection.EventInfo clrEvent = containingCLRType.GetEvent(eventDef.Name.Value, INSTANCE_STATIC_PUBLIC_AND_NONPUBLIC);
        // Being an iterator, this lookup runs only when the caller enumerates; GetEventAttribute
        // enumerates at once through FirstOrDefault.
        foreach (Attribute attr in clrEvent.GetCustomAttributes(CLRAttributeType, inherit))
        {
            yield return attr;
        }
    }

    /// <summary>
    /// Is the event a static event?
    /// </summary>
    /// <returns>boolean</returns>
    internal static bool IsStaticEvent(this IEventDefinition eventDef)
    {
        // The adder decides when present; the remover only when there is no adder; an event with
        // neither counts as instance.
        if (eventDef.Adder != null)
            return eventDef.Adder.ResolvedMethod.IsStatic;
        else if (eventDef.Remover != null)
            return eventDef.Remover.ResolvedMethod.IsStatic;
        return false;
    }

}
