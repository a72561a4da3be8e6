/*
 * Attribute taking a Type argument that its constructor ignores, so it stores nothing.
 */
using System;


public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}
