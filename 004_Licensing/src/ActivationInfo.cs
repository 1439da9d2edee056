/*
 * Holds an activation answer: iteration count, salt, activation key, account id, activations
 * remaining and an activation name. One constructor takes the values directly, and the other reads
 * them from attributes of an XML element. ToXml writes the same attributes back, so an element
 * made by ToXml can be read by the XML constructor.
 */
using System;
using System.Xml.Linq;
namespace Licensing
{
public sealed class ActivationInfo
{
private readonly int pbkdf2IterationCount;
private readonly string salt;
private readonly OptionList activationKey;
private readonly Elmelia.Core.Ids.AccountId accountId;
private readonly int activationsRemaining;
private readonly string activationName;
public ActivationInfo(int pbkdf2IterationCount, string salt, OptionList activationKey, Elmelia.Core.Ids.AccountId accountId, int activationsRemaining, string activationName)
{
this.pbkdf2IterationCount = pbkdf2IterationCount;
this.salt = salt;
this.activationKey = activationKey;
this.accountId = accountId;
this.activationsRemaining = activationsRemaining;
this.activationName = activationName;
}
public ActivationInfo(XElement element)
{
// The explicit int conversion and the Value, Guid.Parse and int.Parse calls below throw if a
// required attribute is missing or malformed. Only the name attribute is optional.
pbkdf2IterationCount = (int)element.Attribute(StringTable.ReadPooledString(608));
salt = element.Attribute(StringTable.ReadPooledString(649)).Value;
activationKey = new OptionList(element.Attribute(StringTable.ReadPooledString(658)).Value);
accountId = new Elmelia.Core.Ids.AccountId(Guid.Parse(element.Attribute(StringTable.ReadPooledString(695)).Value));
activationsRemaining = int.Parse(element.Attribute(StringTable.ReadPooledString(714)).Value);
XAttribute nameAttribute = element.Attribute(StringTable.ReadPooledString(755));
string name;
if (nameAttribute == null)
{
name = Nook.Label;
}
else
{
// An attribute that is present but empty gives the empty string here, not Nook.Label.
name = (string)nameAttribute;
}
activationName = name;
}
public int Pbkdf2IterationCount
{
get
{
return pbkdf2IterationCount;
}
}
public string Salt
{
get
{
return salt;
}
}
public OptionList ActivationKey
{
get
{
return activationKey;
}
}
public Elmelia.Core.Ids.AccountId AccountId
{
get
{
return accountId;
}
}
public int ActivationsRemaining
{
get
{
return activationsRemaining;
}
}
public string ActivationName
{
get
{
return activationName;
}
}
public XElement ToXml()
{
XElement element = new XElement(StringTable.ReadPooledString(571));
element.Add(new XAttribute(StringTable.ReadPooledString(608), (object)Pbkdf2IterationCount));
element.Add(new XAttribute(StringTable.ReadPooledString(649), Salt));
element.Add(new XAttribute(StringTable.ReadPooledString(658), ActivationKey.ToString()));
element.Add(new XAttribute(StringTable.ReadPooledString(695), AccountId.ToString()));
element.Add(new XAttribute(StringTable.ReadPooledString(714), (object)ActivationsRemaining));
XName nameKey = StringTable.ReadPooledString(755);
string name = ActivationName;
// XAttribute rejects a null value, so a null name is written as an empty attribute. Reading it
// back gives the empty string, not null.
if (name == null)
{
name = string.Empty;
}
element.Add(new XAttribute(nameKey, name));
return element;
}
}
}
