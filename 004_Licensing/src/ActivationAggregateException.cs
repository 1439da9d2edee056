/*
 * Exception carrying several inner exceptions and a flag. The three-argument constructor copies
 * the sequence into a list, and the other constructors leave InnerExceptions null and Flag false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Licensing
{
public sealed class ActivationAggregateException : Exception
{
private readonly IEnumerable<Exception> innerExceptions;
private bool flag;
public ActivationAggregateException()
{
}
public ActivationAggregateException(string message) : base(message)
{
}
public ActivationAggregateException(string message, IEnumerable<Exception> innerExceptions, bool flag) : base(message)
{
this.innerExceptions = Enumerable.ToList<Exception>(innerExceptions);
this.flag = flag;
}
public IEnumerable<Exception> InnerExceptions
{
get
{
return innerExceptions;
}
}
public bool Flag
{
get
{
return flag;
}
}
}
}
