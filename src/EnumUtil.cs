/*
 * Converts integers to enum values by scanning Enum.GetValues for an equal member; the narrower
 * overloads widen to int first.
 */
using System;
public static class EnumUtil
{
    public static T IntToEnum<T>(int i)
    {
        if (!typeof(T).IsEnum)
            return default(T);

        Array arrays = Enum.GetValues(typeof(T));
        foreach (object value in arrays)
        {
            if ((int)value == i)
                return (T)value;
        }
        // No match returns default(T): for enum { A = 1, B = 2 }, 3.ToEnum<E>() gives 0, which is
        // not a member.
        return default(T);
    }

	public static T ToEnum<T>(this int i)
	{
        return IntToEnum<T>(i);
    }

    public static T ToEnum<T>(this short i)
    {
        return IntToEnum<T>(i);
    }

    public static T ToEnum<T>(this ushort i)
    {
        return IntToEnum<T>(i);
    }

    public static T ToEnum<T>(this byte i)
    {
        return IntToEnum<T>(i);
    }

    public static T ToEnum<T>(this sbyte i)
    {
        return IntToEnum<T>(i);
    }
}
