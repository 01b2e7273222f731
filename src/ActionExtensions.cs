/*
 * Invokes an Action or Action<T> only when it is not null.
 */
using System;

public static class ActionExtensions
{
	public static void Raise(this Action action)
	{
		if (action != null)
			action();
	}

	public static void Raise<T>(this Action<T> action, T argument)
	{
		if (action != null)
			action(argument);
	}
}
