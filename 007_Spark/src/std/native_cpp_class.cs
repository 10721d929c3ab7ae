/*
 * Fixed-size layouts for native C++ objects: NativeVector reserves 24 bytes and exposes extern
 * copy and destroy calls, while NativeObject takes one byte and copying it does nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	public struct NativeVector
	{
		[SpecialName]
		public extern unsafe static void CopyFrom(NativeVector * _this, NativeVector * source);

		[SpecialName]
		public extern unsafe static void Destroy(NativeVector * _this);

		/// <summary>
		/// Only 8 bytes are declared; Size = 24 reserves the rest.
		/// </summary>
		private Int64 Dummy;
	}

	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct NativeObject
	{
		[SpecialName]
		public unsafe static void CopyFrom(NativeObject * _this, NativeObject * source)
		{
		}

		// no fields
	}
}
