/*
 * One table of named events is shared by the Messenger, Messenger<T> and Messenger<T, U> classes,
 * so an event name is global across all three. Listeners are combined into one multicast delegate
 * per name, and broadcasting looks that delegate up by the expected type. Only Messenger<T> uses
 * the cache: BroadcastWithCache stores the last argument, and AddListener replays it to each new
 * listener. Clear resets both the event table and the cache.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named events shared by all Messenger classes. Broadcasting with no listener does nothing;
/// BroadcastWithCache keeps the last value per name and hands it to listeners added later.
/// </summary>
static class MessengerInternal
{
	internal static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();
	internal static readonly Dictionary<string, object[]> cache = new Dictionary<string, object[]>();

	internal static void Add(string eventType, Delegate handler)
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		// When no listener exists yet, d is null and Combine just returns the handler. Combining a
		// handler whose type differs from the stored delegate throws ArgumentException, so each
		// event name must keep a single signature. Adding the same handler twice makes it run
		// twice.
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	internal static void Remove(string eventType, Delegate handler)
	{
		Delegate d;
		if (!eventTable.TryGetValue(eventType, out d)) return;
		d = Delegate.Remove(d, handler);
		// Removing the last handler deletes the key, so the table never holds a null delegate.
		if (d == null) eventTable.Remove(eventType); else eventTable[eventType] = d;
	}

	internal static D Get<D>(string eventType) where D : class
	{
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		// A delegate stored with a different signature fails the as-cast and comes back null, so
		// that broadcast does nothing.
		return d as D;
	}
}

public static class Messenger
{
	public static void AddListener(string eventType, Action handler) { MessengerInternal.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action handler) { MessengerInternal.Remove(eventType, handler); }

	public static void Broadcast(string eventType)
	{
		var d = MessengerInternal.Get<Action>(eventType);
		// Listeners run in the order they were added; an exception from one listener stops the
		// ones after it.
		if (d != null) d();
	}

	public static void Clear()
	{
		MessengerInternal.eventTable.Clear();
		MessengerInternal.cache.Clear();
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Action<T> handler)
	{
		MessengerInternal.Add(eventType, handler);
		object[] args;
		// The replay runs synchronously inside AddListener and reaches only the new handler; if
		// the cached value was stored under a different T, the cast throws InvalidCastException.
		if (MessengerInternal.cache.TryGetValue(eventType, out args) && args.Length == 1) handler((T)args[0]);
	}

	public static void RemoveListener(string eventType, Action<T> handler) { MessengerInternal.Remove(eventType, handler); }

	public static void Broadcast(string eventType, T arg1)
	{
		var d = MessengerInternal.Get<Action<T>>(eventType);
		if (d != null) d(arg1);
	}

	public static void BroadcastWithCache(string eventType, T arg1)
	{
		// The cache is written before broadcasting and replaces any earlier value; only
		// Messenger.Clear removes it.
		MessengerInternal.cache[eventType] = new object[] { arg1 };
		Broadcast(eventType, arg1);
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Action<T, U> handler) { MessengerInternal.Add(eventType, handler); }
	public static void RemoveListener(string eventType, Action<T, U> handler) { MessengerInternal.Remove(eventType, handler); }

	public static void Broadcast(string eventType, T arg1, U arg2)
	{
		var d = MessengerInternal.Get<Action<T, U>>(eventType);
		if (d != null) d(arg1, arg2);
	}
}
