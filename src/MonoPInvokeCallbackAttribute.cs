/*
 * Declares an attribute taking a type; its constructor stores nothing.
 */
using System;
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
