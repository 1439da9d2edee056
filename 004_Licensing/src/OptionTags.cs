/*
 * Declares sealed marker classes, each holding one or two static readonly fields of its own type:
 * either a protected internal Instance or an internal DefaultInstance. No initializer or static
 * constructor assigns them, so each holds null unless it is set by reflection.
 */
namespace Licensing
{
    internal sealed class OptionTag01
    {
        /// <summary>
        /// Reflection reports this protected internal field with IsFamilyOrAssembly true, which is
        /// the test the method binder uses to choose callvirt over call.
        /// </summary>
        protected internal static readonly OptionTag01 Instance;
    }

    internal sealed class OptionTag02
    {
        /// <summary>
        /// An internal field reports IsAssembly rather than IsFamilyOrAssembly, so the method
        /// binder's test selects a direct call for it.
        /// </summary>
        internal static readonly OptionTag02 DefaultInstance;
    }

    internal sealed class OptionTag03
    {
        protected internal static readonly OptionTag03 Instance;
    }

    internal sealed class OptionTag04
    {
        internal static readonly OptionTag04 DefaultInstance;
    }

    internal sealed class OptionTag05
    {
        internal static readonly OptionTag05 DefaultInstance;
    }

    internal sealed class OptionTag06
    {
        protected internal static readonly OptionTag06 Instance;
    }

    internal sealed class OptionTag07
    {
        internal static readonly OptionTag07 DefaultInstance;
    }

    internal sealed class OptionTag08
    {
        protected internal static readonly OptionTag08 Instance;
    }

    internal sealed class OptionTag09
    {
        protected internal static readonly OptionTag09 Instance;
    }

    internal sealed class OptionTag10
    {
        internal static readonly OptionTag10 DefaultInstance;
    }

    internal sealed class OptionTag11
    {
        internal static readonly OptionTag11 DefaultInstance;
    }

    internal sealed class OptionTag12
    {
        /// <summary>
        /// This class declares both accessibilities, so a scan of its non-public static fields, as
        /// the binders perform, finds two fields here.
        /// </summary>
        protected internal static readonly OptionTag12 Instance;
        internal static readonly OptionTag12 DefaultInstance;
    }

    internal sealed class OptionTag13
    {
        protected internal static readonly OptionTag13 Instance;
    }

    internal sealed class OptionTag14
    {
        protected internal static readonly OptionTag14 Instance;
        /// <summary>
        /// Same pairing as OptionTag12: one protected internal field and one internal field.
        /// </summary>
        internal static readonly OptionTag14 DefaultInstance;
    }

    internal sealed class OptionTag15
    {
        internal static readonly OptionTag15 DefaultInstance;
    }

    internal sealed class OptionTag16
    {
        internal static readonly OptionTag16 DefaultInstance;
    }

    internal sealed class OptionTag17
    {
        internal static readonly OptionTag17 DefaultInstance;
    }

    internal sealed class OptionTag18
    {
        internal static readonly OptionTag18 DefaultInstance;
    }

    internal sealed class OptionTag19
    {
        protected internal static readonly OptionTag19 Instance;
    }

    internal sealed class OptionTag20
    {
        protected internal static readonly OptionTag20 Instance;
    }

    internal sealed class OptionTag21
    {
        internal static readonly OptionTag21 DefaultInstance;
    }

    internal sealed class OptionTag22
    {
        internal static readonly OptionTag22 DefaultInstance;
    }
}
