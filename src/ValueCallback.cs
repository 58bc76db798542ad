/*
 * Generic callback taking one value and returning nothing, marked Serializable.
 */
using System;

#region Delegates
[Serializable]
public delegate void ValueCallback<T>(T value);
#endregion
