/*
 * Collects byte chunks in a list; Join concatenates them into one array, which replaces them as
 * the only element, so later adds extend it.
 */
using System;
using System.Collections;

namespace ObriRex.Navigator
{
	internal class BCollection : ArrayList
	{
		public override int Add(object value)
		{
			return Add((byte[])value);
		}
		internal int Add(byte[] value)
		{
			return base.Add(value);
		}

		/// <summary>
		/// Copies the slice, so later writes to the caller's buffer leave the stored chunk
		/// unchanged.
		/// </summary>
		internal int Add(byte[] value, int nStartIndex, int nLength)
		{
			byte[] byteValue = new Byte[nLength];
			for (int nIndex = 0; nIndex < nLength; nIndex++)
			{
				byteValue[nIndex] = value[nIndex + nStartIndex];
			}
			return base.Add(byteValue);
		}

		internal int Add(byte b)
		{
			byte[] byteValue = new Byte[1];
			byteValue[0] = b;
			return Add(byteValue);
		}

		internal byte[] Join()
		{
			byte[] byteArray = null;
			lock (this)
			{
				int nSize = LengthInBytes;
				// With no bytes the list is emptied and null is returned.
				if (nSize == 0)
				{
					this.Clear();
					return null;
				}
				else
				{
					byteArray = new Byte[nSize];
				}
				int nBytesReadHolder = 0;
				while (this.Count > 0)
				{
					((byte[])this[0]).CopyTo(byteArray, nBytesReadHolder);
					nBytesReadHolder += ((byte[])this[0]).Length;
					this.RemoveAt(0);
				}
				// E.g. chunks {1,2} and {3} become one stored {1,2,3}, the same array returned.
				this.Add(byteArray);
			}
			return byteArray;
		}

		internal int LengthInBytes
		{
			get
			{
				int len = 0;
				foreach (byte[] byteValue in this)
				{
					len += byteValue.Length;
				}
				return len;
			}
		}

	}
}
