/*
 * Declares general-purpose delegate types for callbacks with up to five arguments that return
 * nothing, a bool or a string. The four-argument Callback is the only one that takes parameters by
 * reference, its first and third, so a handler can change the caller's variables.
 */
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, W>(ref T arg1, U arg2, ref V arg3, W arg4);

public delegate bool BooleanCallback();
public delegate bool BooleanCallback<T>(T arg1);
public delegate bool BooleanCallback<T, U>(T arg1, U arg2);
public delegate bool BooleanCallback<T, U, V>(T arg1, U arg2, V arg3);
public delegate bool BooleanCallback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);
public delegate bool BooleanCallback<T, U, V, W, X>(T arg1, U arg2, V arg3, W arg4, X arg5);


public delegate string StringCallback();
public delegate string StringCallback<T>(T arg1);
public delegate string StringCallback<T, U>(T arg1, U arg2);
public delegate string StringCallback<T, U, V>(T arg1, U arg2, V arg3);
