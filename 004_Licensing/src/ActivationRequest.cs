/*
 * Holds an activation request, made of a schema version, account id, machine name and request key.
 * It converts the request to and from an XML element with one child element per field. The value
 * constructor takes the schema version from ResourceData, while the XML constructor keeps whatever
 * version the element carries.
 */
using System;
using System.Xml.Linq;
namespace Licensing
{
public sealed class ActivationRequest
{
private readonly int schemaVersion;
private readonly Elmelia.Core.Ids.AccountId accountId;
private readonly string machineName;
private readonly RequestKey activationRequestKey;
public ActivationRequest(Elmelia.Core.Ids.AccountId accountId, string machineName, RequestKey activationRequestKey)
{
schemaVersion = ResourceData.ReadInt(188);
this.accountId = accountId;
this.machineName = machineName;
this.activationRequestKey = activationRequestKey;
}
public ActivationRequest(XElement element)
{
// Value on a missing child throws NullReferenceException, and the parse calls throw on malformed
// text, so all four children are required.
schemaVersion = int.Parse(element.Element(StringTable.ReadPooledString(513)).Value);
accountId = new Elmelia.Core.Ids.AccountId(Guid.Parse(element.Element(StringTable.ReadPooledString(695)).Value));
machineName = element.Element(StringTable.ReadPooledString(475)).Value;
activationRequestKey = new RequestKey(element.Element(StringTable.ReadPooledString(434)).Value);
}
public int SchemaVersion
{
get
{
return schemaVersion;
}
}
public Elmelia.Core.Ids.AccountId AccountId
{
get
{
return accountId;
}
}
public string MachineName
{
get
{
return machineName;
}
}
public RequestKey ActivationRequestKey
{
get
{
return activationRequestKey;
}
}
public XElement ToXml()
{
XName name = StringTable.ReadPooledString(371);
object[] content = new object[ResourceData.ReadInt(168)];
content[ResourceData.ReadInt(172)] = new XElement(StringTable.ReadPooledString(513), (object)SchemaVersion);
// The account id and request key are added as objects, so XElement stores their ToString text.
// RequestKey.ToString returns the raw key, which the XML constructor wraps again.
content[ResourceData.ReadInt(176)] = new XElement(StringTable.ReadPooledString(695), AccountId);
content[ResourceData.ReadInt(180)] = new XElement(StringTable.ReadPooledString(475), MachineName);
content[ResourceData.ReadInt(184)] = new XElement(StringTable.ReadPooledString(434), ActivationRequestKey);
return new XElement(name, content);
}
}
}
