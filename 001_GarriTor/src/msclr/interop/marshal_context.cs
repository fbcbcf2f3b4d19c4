/*
 * Holds helper types that tie the lifetime of unmanaged string copies to a managed object.
 * marshal_context keeps a list of cleanup objects. When disposed, it disposes each entry that
 * implements IDisposable, first to last, and it has no finalizer. Each context node frees its own
 * unmanaged buffer both when disposed and when finalized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Policy;

namespace msclr.interop
{
	#pragma warning disable 1591

	internal class context_node_base
	{
		public static Boolean _Needs_Context = true;
	}

	internal class marshal_context : IDisposable
	{

		internal readonly LinkedList<Object> _clean_up_list =
			new LinkedList<Object>();

		public marshal_context()
		{
		}

		private void DisposeImpl()
		{
			// Walks from First to Last, skipping entries that are not IDisposable; the list is not
			// emptied afterwards.
			LinkedList<Object> clean_up_list = this._clean_up_list;
			if ((clean_up_list.First != null))
			{
				LinkedListNode<Object> next = clean_up_list.First;
				do
				{
					IDisposable undisposed = next.Value as IDisposable;
					if ((undisposed != null))
					{
						undisposed.Dispose();
					}
					next = next.Next;
				} while ((next != null));
			}
		}

		protected virtual void Dispose(
			[MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// Only explicit disposal walks the list; with disposing false nothing happens.
			if (disposing)
			{
				this.DisposeImpl();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class context_node_string_to_char : context_node_base, IDisposable
	{

		private unsafe SByte* _ptr;

		~context_node_string_to_char()
		{
			Dispose(false);
		}

		private unsafe void DisposeImpl()
		{
			NativeMethods.DeleteArray(this._ptr);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				NativeMethods.DeleteArray(this._ptr);
				return;
			}
			DisposeImpl();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	// Creates a Unicode wchar_t* from a System::String*.
	unsafe class context_node_string_to_wchar : context_node_base, IDisposable
	{
		public context_node_string_to_wchar(Char** _to_object, String _from_object)
		{
			// Copies the string into an unmanaged UTF-16 buffer and hands its address to the
			// caller through _to_object. That address stays valid until this node frees _ip. A
			// null string gives IntPtr.Zero, which DisposeImpl then skips.
			this._ip = Marshal.StringToHGlobalUni(_from_object);

			*_to_object = (Char*)this._ip;
		}

		private IntPtr _ip;

		~context_node_string_to_wchar()
		{
			Dispose(false);
		}

		private void DisposeImpl()
		{
			if ((this._ip != IntPtr.Zero))
			{
				Marshal.FreeHGlobal(this._ip);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			if (disposing)
			{
				DisposeImpl();
				return;
			}
			DisposeImpl();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	};
}
