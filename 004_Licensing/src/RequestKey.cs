/*
 * Wraps request key text; FromBundle derives it from a bundle through TextEncryptor.DecryptString
 * with a new LicenseInfo.
 */
namespace Licensing
{
public sealed class RequestKey
{
private string value;
public RequestKey(string value)
{
this.value = value;
}
public override string ToString()
{
return value;
}
public static RequestKey FromBundle(LicenseBundle bundle)
{
return new RequestKey(TextEncryptor.DecryptString(bundle, new LicenseInfo()));
}
}
}
