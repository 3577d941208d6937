/*
 * Defines a marker attribute with no members, usable only on classes and structs.
 */
using System;

[AttributeUsage(AttributeTargets.Class|AttributeTargets.Struct)]
public class RecoveryAttribute : Attribute {}
