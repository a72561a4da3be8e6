using UnityEngine;

/// <summary>
/// Declares parameterless void delegate types used as callbacks.
/// </summary>
public delegate void function_pointer();

public delegate void co_end();
public delegate void co_start();
