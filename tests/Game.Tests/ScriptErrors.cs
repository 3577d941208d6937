using System;
using System.Reflection;
using UnityEngine;
using Xunit.Sdk;

[assembly: ScriptErrors]

// A job whose frames log an exception does not work: each test fails when the scripts threw during it. A test that
// expects a throw takes it out of EngineLoop.Errors itself.
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class ScriptErrors : BeforeAfterTestAttribute
{
    public override void After(MethodInfo methodUnderTest) { Check(); }

    // Fails, naming them, when the scripts threw since the last check.
    public static void Check()
    {
        string errors = string.Join("\n", EngineLoop.Errors);
        EngineLoop.Errors.Clear();
        if (errors.Length > 0) throw new XunitException("The scripts threw:\n" + errors);
    }
}
