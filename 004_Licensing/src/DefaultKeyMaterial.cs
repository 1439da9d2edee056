/*
 * A Digest whose contents come from a static accessor at construction.
 */
namespace Licensing
{
	public sealed partial class DefaultKeyMaterial : Digest
	{
		public DefaultKeyMaterial()
            : base( get_c4662d3532c77d840accf8ffde851fa7a() )
        {}
	}
}
