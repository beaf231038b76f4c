/*
 * Keeps one combined delegate per event name in a static table. AddListener chains handlers onto
 * that delegate, and RemoveListener unchains them, dropping the entry when none remain. Broadcast
 * looks up the chain and invokes it with the given arguments. The first listener under a name
 * fixes its delegate type, so adding or broadcasting with a different Callback shape throws
 * InvalidOperationException, while removing with a different shape is silently ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Events by name with 0 to 3 typed arguments (the Callback delegates of Delegates.cs). A listener's
/// signature must match the one already registered under that name and the one broadcast.
/// </summary>
public static class Messenger
{
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	static void Add(string eventType, Delegate listener)
	{
		Delegate current;
		// TryGetValue leaves current null for a new name, and Delegate.Combine(null, listener)
		// returns the listener itself, so the first Add sets the entry's type.
		eventTable.TryGetValue(eventType, out current);
		if (current != null && current.GetType() != listener.GetType())
			throw new InvalidOperationException(string.Format("Messenger: listeners of \"{0}\" take {1}, not {2}", eventType, current.GetType().Name, listener.GetType().Name));
		// Adding the same handler twice chains it twice, so it then runs twice per broadcast.
		eventTable[eventType] = Delegate.Combine(current, listener);
	}

	static void Remove(string eventType, Delegate listener)
	{
		Delegate current;
		if (!eventTable.TryGetValue(eventType, out current) || current == null || current.GetType() != listener.GetType())
			return;
		// Delegate.Remove takes out the last occurrence of the handler and returns null when the
		// chain becomes empty. Dropping the name then lets a later listener register a different
		// signature.
		current = Delegate.Remove(current, listener);
		if (current == null)
			eventTable.Remove(eventType);
		else
			eventTable[eventType] = current;
	}

	// Nobody listening is fine; listeners of another signature are a programming error.
	static T Get<T>(string eventType) where T : class
	{
		Delegate current;
		// Because Remove deletes empty entries, a name whose listeners were all removed also ends
		// here.
		if (!eventTable.TryGetValue(eventType, out current))
			return null;
		// The cast needs the exact Callback type with the same type arguments. For example,
		// listeners added as Callback<int> make a Broadcast<long> on that name throw.
		T typed = current as T;
		if (typed == null)
			throw new InvalidOperationException(string.Format("Messenger: \"{0}\" broadcast as {1}, but its listeners take {2}", eventType, typeof(T).Name, current.GetType().Name));
		return typed;
	}

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }
	public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Add(eventType, handler); }

	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }
	public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) { Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		Callback callback = Get<Callback>(eventType);
		if (callback != null) callback();
	}

	public static void Broadcast<T>(string eventType, T arg1)
	{
		Callback<T> callback = Get<Callback<T>>(eventType);
		if (callback != null) callback(arg1);
	}

	public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
	{
		Callback<T, U> callback = Get<Callback<T, U>>(eventType);
		if (callback != null) callback(arg1, arg2);
	}

	public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
	{
		Callback<T, U, V> callback = Get<Callback<T, U, V>>(eventType);
		if (callback != null) callback(arg1, arg2, arg3);
	}
}
