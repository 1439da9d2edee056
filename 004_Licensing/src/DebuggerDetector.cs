/*
 * Decides whether the current process is being debugged and throws when it is. IsDebuggerPresent
 * runs its tests in a fixed order: a managed helper check, a parameterless native function looked
 * up by name, a native check on the process's own handle, a CloseHandle call that counts only if
 * it throws, and finally a window enumeration. Each test that finds a hit returns at once, so
 * later tests run only when earlier ones come back negative. CheckWindowClass talks to
 * IsDebuggerPresent through the shared static debuggerFound. Any exception ends the whole chain at
 * the final return.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Licensing
{
	internal sealed class DebuggerDetector
	{ 
		internal const uint LargeBufferSize = 0x0400;
        internal const uint SmallBufferSize = 0x0040;
        internal const int DefaultFlags = 0;

		/// <summary>
		/// Written by CheckWindowClass only when a class name matches, and read by
		/// IsDebuggerPresent as soon as enumeration returns.
		/// </summary>
		private static bool debuggerFound;

		[DllImport( "kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true )]
        internal static extern void SetLastError( uint p0 );
		
		[DllImport( "kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true )]
        internal static extern int CloseHandle( nint p0 );
		
		[DllImport( "kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true )]
        internal static extern nint OpenProcess( uint p0, int p1, uint p2 );
		
		[DllImport( "kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true )]
        internal static extern uint GetCurrentProcessId();
		
		[DllImport( "kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true )]
        internal static extern nint LoadLibrary( string p0 );
		
		/// <summary>
		/// GetProcAddress is declared once per delegate type, so the marshaller turns the returned
		/// function pointer directly into a callable delegate. When the name is not found, the
		/// result is a null delegate, and callers test for that.
		/// </summary>
		[DllImport( "kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi )]
        internal static extern DebuggerDetector.ProcessInformationQuery GetProcAddressQueryInfo
		( nint p0, string p1 );
		
		[DllImport( "kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi )]
        internal static extern DebuggerDetector.ProcessDebugPortQuery GetProcAddressDebugPort
		( nint p0, string p1 );
		
		[DllImport( "kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi )]
        internal static extern DebuggerDetector.RemoteDebuggerCheck GetProcAddressRemoteCheck
		( nint p0, string p1 );
		
		[DllImport( "kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi )]
        internal static extern DebuggerDetector.IsDebuggerPresentDelegate GetProcAddressIsDebuggerPresent
		( nint p0, string p1 );
		
		[DllImport( "kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi )]
        internal static extern DebuggerDetector.DebugOutputHandler GetProcAddressOutputDebugString
		( nint p0, string p1 );
		
		[DllImport( "kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi )]
        internal static extern DebuggerDetector.WindowEnumProc GetProcAddressEnumWindows
		( nint p0, string p1 );
		
		[DllImport( "user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto )]
        internal static extern int GetClassName( nint p0, StringBuilder p1, int p2 );
		
        /// <summary>
        /// Sequential layout lets an instance be passed to a native query of the
        /// ProcessInformationQuery shape, so the field order must not change.
        /// </summary>
        [StructLayout( LayoutKind.Sequential )]
        internal sealed class ProcessBasicInformation
        {
            internal nint Reserved1;

            internal nint PebBaseAddress;

            internal nint Reserved2;

            internal nint Reserved3;

            internal nint UniqueProcessId;

            internal nint InheritedFromUniqueProcessId;
        }

        /// <summary>
        /// Called with CheckWindowClass as the callback and a zero lParam. The native side invokes
        /// the callback once per window.
        /// </summary>
        internal delegate int
        WindowEnumProc( DebuggerDetector.WindowCallback lpEnumFunc, nint lParam );

        /// <summary>
        /// CheckWindowClass's return value goes back to the native enumerator on each call.
        /// </summary>
        internal delegate int WindowCallback( nint wnd, nint lParam );

        internal delegate void DebugOutputHandler([MarshalAs( UnmanagedType.LPStr )]string lpOutputString );

        /// <summary>
        /// Same native query in two shapes: this one fills a ProcessBasicInformation, and the next
        /// one writes a single uint.
        /// </summary>
        internal delegate int
        ProcessInformationQuery( nint ProcessHandle, int ProcessInformationClass,
        														  DebuggerDetector.ProcessBasicInformation ProcessInformation,
                                                                  uint ProcessInformationLength, out uint ReturnLength );

        internal delegate int
        ProcessDebugPortQuery( nint ProcessHandle, int ProcessInformationClass,
        														  out uint debugPort,
                                                                  uint ProcessInformationLength, out uint ReturnLength );

        internal delegate int IsDebuggerPresentDelegate();

        /// <summary>
        /// Returns nonzero when the call succeeded and sets pbDebuggerPresent. IsDebuggerPresent
        /// needs both to be nonzero before it counts a hit.
        /// </summary>
        internal delegate int RemoteDebuggerCheck( nint hProcess, ref int pbDebuggerPresent );

        /// <summary>
        /// Builds a name array whose size comes from ResourceData and fills one slot with a pooled
        /// string. It then walks the array from a ResourceData start index, stepping by a
        /// ResourceData increment, and compares each entry with the window's class name. A match
        /// sets debuggerFound and returns one ResourceData value; otherwise a different value is
        /// returned.
        /// </summary>
        private static int CheckWindowClass( nint window, nint lParam )
        { string[] names = StringArrayFactory.CreateStringArray( ResourceData.ReadInt( 840 ) );
		  names[ ResourceData.ReadInt( 844 ) ] = StringTable.ReadPooledString( 4002 );
          string className = GetWindowClassName( window );

          int index = ResourceData.ReadInt( 848 );
          while ( index < StringArrayLengthHelper.GetStringCount( names ) )
          { string candidate = names[ index ];
            // The third argument is a ResourceData-derived bool passed to the comparison. A result
            // of zero counts as a match.
            if ( InstanceHolder13.c5c79d17435e191f68f945d8a728e6588( className, candidate, ResourceData.ReadInt( 852 ) != 0 ) == 0 )
            { debuggerFound = ResourceData.ReadInt( 856 ) != 0;
              return ResourceData.ReadInt( 860 );
            }
            index += ResourceData.ReadInt( 864 );
          }
          return ResourceData.ReadInt( 868 );
        }

        /// <summary>
        /// The builder's capacity comes from ResourceData, and a length taken from the builder
        /// tells GetClassName how many characters it may write.
        /// </summary>
        internal static string GetWindowClassName( nint f )
        { var g = new StringBuilder( ResourceData.ReadInt( 872 ) );
 		  GetClassName
		  ( f, g, Knoll.c548f35371ad255b3f6c2316500ad9745( g ) );
		  return g.ToString();
        }

        /// <summary>
        /// Builds and throws an exception from two pooled strings only when IsDebuggerPresent
        /// reports a hit; otherwise it does nothing.
        /// </summary>
        internal static void ThrowIfDebuggerPresent()
        { if ( IsDebuggerPresent() )
	        { string str = StringTable.ReadPooledString( 4017 );
		        throw Spindle.c5c79d17435e191f68f945d8a728e6588
		        ( InstanceHolder24.c5c79d17435e191f68f945d8a728e6588
		          ( StringTable.ReadPooledString( 4034 ), str ) ); } }

        internal static bool IsDebuggerPresent()
        {
            try
            {
                // When this helper check passes, no native calls are made.
                if ( Signal.c5c79d17435e191f68f945d8a728e6588() )
                {
                    return ResourceData.ReadInt( 876 ) != 0;
                }
                // The same library handle is used for the remote check below, so both functions
                // are looked up in this module.
                nint library = LoadLibrary( StringTable.ReadPooledString( 4161 ) );
                var isDebuggerPresent = GetProcAddressIsDebuggerPresent( library,
                															  StringTable.ReadPooledString( 4186 ) );
                // A null delegate means the name was not found, and this test is skipped instead
                // of failing.
                if ( isDebuggerPresent != null && isDebuggerPresent() != 0 )
                {
                    return ResourceData.ReadInt( 880 ) != 0;
                }
                uint processId = GetCurrentProcessId();
                // Access rights and the inherit flag come from ResourceData. The handle is
                // compared with IntPtr.Zero before use, so a failed open skips the remote check.
                nint process = OpenProcess
                ( (uint)ResourceData.ReadInt( 884 ), ResourceData.ReadInt( 888 ), processId );
                if ( Cairn.c5c79d17435e191f68f945d8a728e6588( process, IntPtr.Zero ) )
                {
                    try
                    {
                        var remoteCheck = GetProcAddressRemoteCheck( library, StringTable.ReadPooledString( 4221 ) );
                        if ( remoteCheck != null )
                        {
                            int pbDebuggerPresent = ResourceData.ReadInt( 892 );
                            if ( remoteCheck( process, ref pbDebuggerPresent )
                            !=
                            0 && pbDebuggerPresent != 0 )
                            {
                                return ResourceData.ReadInt( 896 ) != 0;
                            }
                        }
                    }
                    finally
                    {
                        // Closed in finally so the handle is released even when the check returns
                        // early.
                        CloseHandle( process );
                    }
                }
                // The flag starts at one ResourceData value and is replaced only if CloseHandle on
                // a ResourceData-supplied handle value throws. The exception itself is the signal
                // here.
                bool flag = ResourceData.ReadInt( 900 ) != 0;
                try
                {
                    CloseHandle( new IntPtr( ResourceData.ReadInt( 904 ) ) );
                }
                catch
                {
                    flag = ResourceData.ReadInt( 908 ) != 0;
                }
                if ( flag )
                {
                    return ResourceData.ReadInt( 912 ) != 0;
                }
                try
                {
                    nint windowLibrary = LoadLibrary( StringTable.ReadPooledString( 4274 ) );
                    var enumWindows = GetProcAddressEnumWindows( windowLibrary, StringTable.ReadPooledString( 4295 ) );
                    if ( enumWindows != null )
                    {
                        // The callback only writes this field on a match, so it must be reset
                        // first or a previous run's result would carry over.
                        debuggerFound = ResourceData.ReadInt( 916 ) != 0;
                        enumWindows( new DebuggerDetector.WindowCallback( CheckWindowClass ), IntPtr.Zero );
                        if ( debuggerFound )
                        {
                            return ResourceData.ReadInt( 920 ) != 0;
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            // Reached when no test returns a hit, or when anything throws, since both catch blocks
            // are empty.
            return ResourceData.ReadInt( 924 ) != 0;
        }
	}
}
