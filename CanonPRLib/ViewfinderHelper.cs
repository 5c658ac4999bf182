using System;
using System.Runtime.InteropServices;
using PRSDK;

namespace CanonPRLib
{
	/// <summary>
	/// Native bridge from the SDK's viewfinder callback to a ViewfinderHandler. It lives on the
	/// native heap, is the callback's context, and is deleted through Module1.DeleteViewfinderHelper.
	/// </summary>
	internal unsafe struct ViewfinderHelper
	{
		private static readonly prViewFinderCB _callback = new prViewFinderCB(ViewfinderFunction);
		private uint _hCamera;
		private IntPtr _handler;

		public static ViewfinderHelper* Create(uint hCamera, ViewfinderHandler Handler)
		{
			ViewfinderHelper* helper = (ViewfinderHelper*)Marshal.AllocHGlobal(sizeof(ViewfinderHelper));
			helper->_hCamera = hCamera;
			helper->_handler = GCHandle.ToIntPtr(GCHandle.Alloc(Handler));
			if (Module1.PR_RC_StartViewFinder(hCamera, (IntPtr)helper, _callback) != 0u)
			{
				Module1.DeleteViewfinderHelper(helper, 1u);
				throw new InvalidOperationException("Невозможно запустить видоискатель");
			}
			return helper;
		}

		public void Destroy()
		{
			Module1.PR_RC_TermViewFinder(_hCamera);
			GCHandle.FromIntPtr(_handler).Free();
		}

		private static uint ViewfinderFunction(uint hCamera, IntPtr Context, uint Size, byte* Data)
		{
			byte[] frame = new byte[Size];
			Marshal.Copy((IntPtr)Data, frame, 0, (int)Size);
			((ViewfinderHandler)GCHandle.FromIntPtr(((ViewfinderHelper*)Context)->_handler).Target)(frame);
			return 0u;
		}
	}
}
