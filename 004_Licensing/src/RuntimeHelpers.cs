/*
 * Small static wrappers that each perform one runtime operation: reading an array's length as a
 * native unsigned integer, creating an array of a given length, casting an object to a reflection
 * or exception type, or returning the type handle of object or MulticastDelegate.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;

namespace Licensing
{
    internal sealed class ParameterCountHelper
    {
        internal static nuint GetParameterCount(ParameterInfo[] parameters)
        {
            // Length is never negative, so the conversion to nuint keeps the value; a null array
            // throws NullReferenceException.
            return (nuint)parameters.Length;
        }
    }

    internal sealed class ObjectTypeHandleProvider
    {
        internal static RuntimeTypeHandle GetObjectTypeHandle()
        {
            // The handle identifies System.Object and is the same on every call.
            return typeof(object).TypeHandle;
        }
    }

    internal sealed class ByteArrayLengthHelper
    {
        internal static nuint GetByteCount(byte[] bytes)
        {
            return (nuint)bytes.Length;
        }
    }

    internal sealed class ConstructorInfoCaster
    {
        internal static ConstructorInfo AsConstructorInfo(object value)
        {
            // The direct cast throws InvalidCastException for a value of another type and returns
            // null for null.
            return (ConstructorInfo)value;
        }
    }

    internal sealed class FieldInfoLengthHelper
    {
        internal static nuint GetFieldCount(FieldInfo[] fields)
        {
            return (nuint)fields.Length;
        }
    }

    internal sealed class MulticastDelegateTypeHandleProvider
    {
        internal static RuntimeTypeHandle GetMulticastDelegateTypeHandle()
        {
            return typeof(MulticastDelegate).TypeHandle;
        }
    }

    internal sealed class MethodInfoCaster
    {
        internal static MethodInfo AsMethodInfo(object value)
        {
            return (MethodInfo)value;
        }
    }

    internal sealed class ExceptionCaster
    {
        internal static Exception AsException(object value)
        {
            // The as operator returns null instead of throwing when the value is not an Exception.
            return value as Exception;
        }
    }

    internal sealed class CharArrayFactory
    {
        internal static char[] CreateCharArray(int length)
        {
            // A negative length throws OverflowException, and zero gives an empty array.
            return new char[length];
        }
    }

    internal sealed class CryptographicExceptionCaster
    {
        internal static CryptographicException AsCryptographicException(object value)
        {
            // Yields null for any value that is not a CryptographicException, including other
            // exception types.
            return value as CryptographicException;
        }
    }

    internal sealed class Int32ArrayFactory
    {
        internal static int[] CreateInt32Array(int length)
        {
            return new int[length];
        }
    }

    internal sealed class StringArrayLengthHelper
    {
        internal static nuint GetStringCount(string[] values)
        {
            return (nuint)values.Length;
        }
    }

    internal sealed class ObjectArrayFactory
    {
        internal static object[] CreateObjectArray(int length)
        {
            return new object[length];
        }
    }

    internal sealed class ByteArrayFactory
    {
        internal static byte[] CreateByteArray(int length)
        {
            return new byte[length];
        }
    }

    internal sealed class CryptoExceptionCaster
    {
        /// <summary>
        /// Returns null unless the value is an ActivationAggregateException, the type that
        /// CipherKeyProvider.ValidateRange throws.
        /// </summary>
        internal static ActivationAggregateException AsCryptoException(object value)
        {
            return value as ActivationAggregateException;
        }
    }

    internal sealed class StringArrayFactory
    {
        internal static string[] CreateStringArray(int length)
        {
            return new string[length];
        }
    }

    internal sealed class TypeArrayFactory
    {
        internal static Type[] CreateTypeArray(int length)
        {
            return new Type[length];
        }
    }
}
