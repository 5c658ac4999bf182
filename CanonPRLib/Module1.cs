using System;
using System.Runtime.InteropServices;
using PRSDK;

namespace CanonPRLib
{
	/// <summary>
	/// The module class of the original mixed-mode assembly. The camera SDK's functions (PR_*)
	/// come from its base class; delete and DeleteViewfinderHelper are this assembly's own native
	/// helpers.
	/// </summary>
	internal unsafe class Module1 : SdkFunctions
	{
		/// <summary>
		/// C++ delete: frees a block taken from the native heap with Marshal.AllocHGlobal.
		/// </summary>
		public static void delete(void* Pointer)
		{
			Marshal.FreeHGlobal((IntPtr)Pointer);
		}

		/// <summary>
		/// The deleting destructor of ViewfinderHelper: ends the viewfinder, lets the handler go and,
		/// when bit 0 of Flags is set, frees the helper. Returns the helper, as the C++ one does.
		/// </summary>
		public static void* DeleteViewfinderHelper(ViewfinderHelper* Helper, uint Flags)
		{
			Helper->Destroy();
			if ((Flags & 1u) != 0u)
			{
				delete(Helper);
			}
			return Helper;
		}
	}
}
