/*
 * Copies managed strings into unmanaged memory, as ANSI or UTF-16, and writes the address through
 * a pointer the caller supplies. Dispose frees that memory again. A marshal_context disposes each
 * IDisposable in its clean-up list, in list order, so the converters it holds release their
 * buffers together. A returned pointer must not be used after its converter is disposed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		public static bool _Needs_Context = true;
	}

	// Marshaling context, it disposes the resources in its clean-up list on destruction.
	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._Free_Context();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void _Free_Context()
		{
			// Entries that do not implement IDisposable are skipped, and the list is not cleared
			// afterwards.
			LinkedList<object>.Enumerator enumerator = this._clean_up_list.GetEnumerator();
			bool moveNext = enumerator.MoveNext();

			while (moveNext)
			{
				IDisposable disposable = enumerator.Current as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}

				moveNext = enumerator.MoveNext();
			}
		}
	}

	/// <summary>
	/// A native ANSI copy of a managed string, released through Module1.ReleaseBuffer.
	/// </summary>
	internal class NativeBuffer : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		/// <summary>
		/// The caller receives a pointer into unmanaged memory that stays valid only until this
		/// buffer is disposed.
		/// </summary>
		public unsafe NativeBuffer(sbyte** _to_object, string _from_object)
		{
			// StringToHGlobalAnsi returns zero for a null string, so the caller then receives a
			// null pointer.
			_ptr = (sbyte*)Marshal.StringToHGlobalAnsi(_from_object).ToPointer();
			*_to_object = _ptr;
		}

		private unsafe void _Free_Context()
		{
			Module1.ReleaseBuffer(_ptr);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (disposing)
			{
				Module1.ReleaseBuffer(_ptr);
				// Once the field is cleared, a later call passes null to ReleaseBuffer instead of
				// the already released address.
				_ptr = null;
			}
			else
			{
				this._Free_Context();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnicodeStringMarshaler : context_node_base, IDisposable
	{
		private IntPtr _ip;

		public unsafe UnicodeStringMarshaler(char** _to_object, string _from_object)
		{
			// The copy is UTF-16 with a terminating null character.
			IntPtr value = Marshal.StringToHGlobalUni(_from_object);
			_ip = value;
			*_to_object = (char*)_ip.ToPointer();
		}

		private void _Free_Context()
		{
			// Zero marks a null input string or memory already freed, so nothing is released.
			if (_ip != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(_ip);
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_ip != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(_ip);
					// Resetting to zero lets a second Dispose skip the free.
					_ip = IntPtr.Zero;
				}
			}
			else
			{
				this._Free_Context();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
