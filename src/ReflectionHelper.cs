/*
 * Reads member and method names from lambda expressions and delegates.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

class ReflectionHelper
{
    public static string GetVariableName<T>(Expression<Func<T>> expr)
    {
        // Only a member access body works: () => speed gives speed, while any other body throws
        // InvalidCastException.
        var body = ((MemberExpression)expr.Body);
        return body.Member.Name;
    }

    public static string GetFunctionName<T>(Action<T> method)
    {
        // Returns the name of the method the delegate points to.
        MethodInfo mi = method.Method;
        return mi.Name;
    }
    public static string GetFunctionName<T1,T2>(Action<T1,T2> method)
    {
        MethodInfo mi = method.Method;
        return mi.Name;
    }
    internal static string GetFunctionName(Action method)
    {
        MethodInfo mi = method.Method;
        return mi.Name;
    }
}
