/*
 * Exception type for activation failures, with the usual three constructors passing through to
 * Exception.
 */
using System;
namespace Licensing
{
public sealed class ActivationException : Exception
{
public ActivationException()
{
}
public ActivationException(string message) : base(message)
{
}
public ActivationException(string message, Exception innerException) : base(message, innerException)
{
}
}
}
