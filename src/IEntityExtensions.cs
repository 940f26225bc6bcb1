/*
 * Adds overloads that let an IEntity subscribe a plain Action, or an Action with up to six typed
 * parameters, to a named message. Each overload converts the action with its matching Lambda call
 * and hands the result to the entity's own Subscribe.
 */
using System;

public static class IEntityExtensions
{
	public static void Subscribe(this IEntity @this, string message, Action action)
	{
		@this.Subscribe(message, action.Lambda());
	}

	/// <summary>
	/// The type arguments are passed to Lambda explicitly, so the converted handler keeps the same
	/// parameter types as the action.
	/// </summary>
	public static void Subscribe<T1>(this IEntity @this, string message, Action<T1> action)
	{
		@this.Subscribe(message, action.Lambda<T1>());
	}

	public static void Subscribe<T1, T2>(this IEntity @this, string message, Action<T1, T2> action)
	{
		@this.Subscribe(message, action.Lambda<T1, T2>());
	}

	public static void Subscribe<T1, T2, T3>(this IEntity @this, string message, Action<T1, T2, T3> action)
	{
		@this.Subscribe(message, action.Lambda<T1, T2, T3>());
	}

	public static void Subscribe<T1, T2, T3, T4>(this IEntity @this, string message, Action<T1, T2, T3, T4> action)
	{
		@this.Subscribe(message, action.Lambda<T1, T2, T3, T4>());
	}

	public static void Subscribe<T1, T2, T3, T4, T5>(this IEntity @this, string message, Action<T1, T2, T3, T4, T5> action)
	{
		@this.Subscribe(message, action.Lambda<T1, T2, T3, T4, T5>());
	}

	public static void Subscribe<T1, T2, T3, T4, T5, T6>(this IEntity @this, string message, Action<T1, T2, T3, T4, T5, T6> action)
	{
		@this.Subscribe(message, action.Lambda<T1, T2, T3, T4, T5, T6>());
	}

}
