/*
 * Attribute whose constructor takes a string and keeps nothing.
 */
using System;

namespace App.Scanning
{
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
