using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace DirecTemp
{	
	/// <summary>
	/// Provides access to the API defined in mcHID.dll
	/// </summary>
	public class hidInterface
	{		
		#region Constants

		/// <summary>
		/// mcRead and mcReadEx always allocate and return exactly this many bytes, whatever the
		/// device's input report length.
		/// </summary>
		public const int BUFFER_SIZE = 17;			// Buffer length for Read and Write method calls
		/// <summary>
		/// Used both as the StringBuilder capacity and as the len passed to the DLL, so the two
		/// always agree.
		/// </summary>
		public const int DLL_STRING_SIZE = 255;		// Buffer length for string get methods	

		#endregion
		
		#region Dll Imports

		/// <summary>
		/// Establishes a connection to the first mcHID device found.
		/// </summary>
		/// <param name="winHandle">Main window's handle</param>
		/// <returns>True if the connection is successful.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool Connect(System.IntPtr winHandle);

		/// <summary>
		/// Closes the connection to the mcHID device.
		/// </summary>
		/// <returns>True if disconnection is successful.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool Disconnect();

		/// <summary>
		/// Gets a member of the item array.
		/// </summary>
		/// <param name="index">The index</param>
		/// <returns>The Windows message associated with the index.  Zero if the index is invalid.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetItem(uint index);

		/// <summary>
		/// Gets the number of items in the item array.
		/// </summary>
		/// <returns>The list length.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetItemCount();

		/// <summary>
		/// Reads input from the device.
		/// </summary>
		/// <returns>True if a device has been read.  False otherwise.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool Read(System.IntPtr handle, System.IntPtr data);

		/// <summary>
		/// Writes an output report to the device.
		/// </summary>
		/// <param name="data">The report ID plus the data to be sent.</param>
		/// <returns>True if the connection is successful.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool Write(System.IntPtr handle, [MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// These variants name the device by vendor and product id instead of by a handle from the
		/// item list.
		/// </summary>
		[DllImport("mcHID.dll")]
		static extern bool ReadEx(uint vendorId, uint productId, System.IntPtr data);

		[DllImport("mcHID.dll")]
		static extern bool WriteEx(uint vendorId, uint productId, [MarshalAs(UnmanagedType.LPArray)] byte[] data);


		/// <summary>
		/// Gets a device handle from its vendor id and product id.
		/// </summary>
		/// <param name="vendorId">The device's vendor id.</param>
		/// <param name="productId">The device's product id.</param>
		/// <returns>Device handle or IntPtr.Zero if device not found.</returns>
		[DllImport("mcHID.dll")]
		extern private static System.IntPtr GetHandle(uint vendorId, uint productId);

		/// <summary>
		/// Gets the vendor id from the device's HidAttributes structure.
		/// </summary>
		/// <returns>The vendor id.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetVendorID (System.IntPtr handle);

		/// <summary>
		/// Gets the product id from the device's HidAttributes structure.
		/// </summary>
		/// <returns>The product id.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetProductID (System.IntPtr handle);

		/// <summary>
		/// Gets the version from the device's HidAttributes structure.
		/// </summary>
		/// <returns>The version number.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetVersion (System.IntPtr handle);

		/// <summary>
		/// Gets the vendor name from the device's USB string descriptor.
		/// </summary>
		[DllImport("mcHID.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
		extern private static void GetVendorName(System.IntPtr handle,
			[System.Runtime.InteropServices.Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder text, uint len);

		/// <summary>
		/// Gets the product name from the device's USB string descriptor.
		/// </summary>
		[DllImport("mcHID.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
		extern private static void GetProductName(System.IntPtr handle,
			[System.Runtime.InteropServices.Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder text, uint len);

		/// <summary>
		/// Gets the serial number from the device's USB string descriptor.
		/// </summary>
		/// <returns>The serial number.</returns>
		[DllImport("mcHID.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
		extern private static bool GetSerialNumber(System.IntPtr handle,
			[System.Runtime.InteropServices.Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder text, uint len);

		/// <summary>
		/// Gets the device's input report length.
		/// </summary>
		/// <returns>The input report length.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetInputReportLength(System.IntPtr handle);

		/// <summary>
		/// Gets the device's output report length.
		/// </summary>
		/// <returns>The output report length.</returns>
		[DllImport("mcHID.dll")]
		extern private static uint GetOutputReportLength(System.IntPtr handle);

		/// <summary>
		/// Turns on or off automatic sending of WM_READ messages.
		/// </summary>
		/// <param name="value">True to turn automatic sending of WM_READ messages on, false to turn it off.</param>
		/// <returns>True if device is connected, false otherwise.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool SetReadNotify(System.IntPtr handle, bool value);
	
		/// <summary>
		/// Indicates whether automatic sending of WM_READ messages is turned on.
		/// </summary>
		/// <returns>True if automatic sending of WM_READ messages is turned on, false if it's turned off.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool IsReadNotifyEnabled(System.IntPtr handle);

		/// <summary>
		/// Indicates whether the device is available.
		/// </summary>
		/// <returns>True if the device is available, false if it isn't.</returns>
		[DllImport("mcHID.dll")]
		extern private static bool IsAvailable(uint vendorId, uint productId);

		#endregion

		#region Instance Methods

		/// <summary>
		/// Establishes a connection to the first mcHID device found.
		/// </summary>
		/// <param name="handle">Main window's handle</param>
		/// <returns>True if the connection is successful.</returns>
		public bool mcConnect(System.IntPtr handle)
		{
			return Connect(handle);
		}

		/// <summary>
		/// Closes the connection to the mcHID device.
		/// </summary>
		/// <returns>True if disconnection is successful.</returns>
		public bool mcDisconnect()
		{
			return Disconnect();
		}


		/// <summary>
		/// Gets a member of the item array.
		/// </summary>
		/// <param name="index">The index</param>
		/// <returns>The Windows message associated with the index.  Zero if the index is invalid.</returns>
		public uint mcGetItem(uint index)
		{
			return GetItem(index);
		}

		/// <summary>
		/// Gets the number of items in the item array.
		/// </summary>
		/// <returns>The list length.</returns>
		public uint mcGetItemCount()
		{
			return GetItemCount();
		}

		/// <summary>
		/// Reads an input report from the device.
		/// </summary>
		/// <returns>A byte array of BUFFER_SIZE bytes holding the report.</returns>
		public byte[] mcRead(System.IntPtr handle)
		{
			// If the native call throws, the caller still gets this array, all zeros, instead of
			// an exception.
			byte[] recv = new byte[BUFFER_SIZE];
			// Unmanaged buffer for the native side to fill; freed in finally whether or not the
			// read throws.
			IntPtr ptrHid = Marshal.AllocHGlobal(BUFFER_SIZE);

			try
			{
				// Without a report the buffer is left unwritten, and the caller gets the all-zero
				// array.
				if (Read(handle, ptrHid))
					for(int i = 0; i < BUFFER_SIZE; i++) 
						recv[i] =  Marshal.ReadByte(ptrHid, i);
			}
			catch(Exception e)
			{
				// The error is logged, then shown in a modal box on the calling thread, which
				// blocks until the user closes it.
				Program.LogException(e.Message);
				MessageBox.Show(@"Unable to read from device.  Is it plugged in?", "DirecTemp Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally 
			{
				Marshal.FreeHGlobal(ptrHid);				
			}

			return recv;
		}


		/// <summary>
		/// Writes an output report to the device.
		/// </summary>
		/// <param name="data">The report ID plus the data to be sent.</param>
		/// <returns>True if successful.  False if the report was invalid or the 
		/// device wasn't present.</returns>
		public bool mcWrite(System.IntPtr handle, byte[] data)
		{
			// Only the array pointer is marshalled, not its length; data holds the report ID
			// followed by the payload.
			return Write(handle, data);
		}

		/// <summary>
		/// Overloaded.  Reads an input report from a device specified by its vendor and product id.
		/// </summary>
		/// <param name="vendorId">The device's vendor id.</param>
		/// <param name="productId">The device's product id.</param>
		/// <returns>A byte array of BUFFER_SIZE bytes holding the report.</returns>
		public byte[] mcReadEx(uint vendorId, uint productId)
		{
			// Same handling as mcRead: fixed size, freed in finally, all-zero array after a thrown
			// error or a failed read.
			byte[] recv = new byte[BUFFER_SIZE];
			IntPtr ptrHid = Marshal.AllocHGlobal(BUFFER_SIZE);

			try
			{
				if (ReadEx(vendorId, productId, ptrHid))
					for(int i = 0; i < BUFFER_SIZE; i++) 
						recv[i] =  Marshal.ReadByte(ptrHid, i);
			}
			catch(Exception e)
			{
				Program.LogException(e.Message);
				MessageBox.Show(@"Unable to read from device.  Is it plugged in?", "DirecTemp Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Marshal.FreeHGlobal(ptrHid);
			}

			return recv;
		}

		/// <summary>
		/// Overloaded.  Writes an output report to a device specified by its vendor and product id.
		/// </summary>
		/// <param name="vendorId">The device's vendor id.</param>
		/// <param name="productId">The device's product id.</param>
		/// <param name="data">The report ID plus the data to be sent.</param>
		/// <returns>True if successful.  False if the report was invalid or the 
		/// device wasn't present.</returns>
		public bool mcWriteEx(uint vendorId, uint productId, byte[] data)
		{
			return WriteEx(vendorId, productId, data);
		}

		/// <summary>
		/// Gets a device handle from its vendor id and product id.
		/// </summary>
		/// <param name="vendorId">The device's vendor id.</param>
		/// <param name="productId">The device's product id.</param>
		/// <returns>Device handle or IntPtr.Zero if device not found.</returns>
		public IntPtr mcGetHandle (uint vendorId, uint productId)
		{
			return GetHandle(vendorId, productId);
		}
			
		/// <summary>
		/// Gets the vendor id from the device's HidAttributes structure.
		/// </summary>
		/// <returns>The vendor id.</returns>
		public uint mcGetVendorId (System.IntPtr handle)
		{
			return GetVendorID(handle);
		}
	
		/// <summary>
		/// Gets the product id from the device's HidAttributes structure.
		/// </summary>
		/// <returns>The product id.</returns>
		public uint mcGetProductId (System.IntPtr handle)
		{
			return GetProductID(handle);
		}

		/// <summary>
		/// Gets the version from the device's HidAttributes structure.
		/// </summary>
		/// <returns>The version number.</returns>
		public uint mcGetVersion (System.IntPtr handle)
		{
			return GetVersion(handle);
		}

		/// <summary>
		/// Gets the vendor name from the device's USB string descriptor.
		/// </summary>
		/// <returns>The vendor name if is available.  An empty string otherwise.</returns>
		public StringBuilder mcGetVendorName(System.IntPtr handle)
		{
			// Capacity and len must match; the result stays a StringBuilder, so callers call
			// ToString to compare it.
			StringBuilder sb = new StringBuilder(DLL_STRING_SIZE);
			GetVendorName(handle, sb, DLL_STRING_SIZE);

			return sb;
		}

		/// <summary>
		/// Gets the product name from the device's USB string descriptor.
		/// </summary>
		/// <returns>The product name if is available.  An empty string otherwise.</returns>
		public StringBuilder mcGetProductName(System.IntPtr handle)
		{
			StringBuilder sb = new StringBuilder(DLL_STRING_SIZE);
			GetProductName(handle, sb, DLL_STRING_SIZE);

			return sb;
		}

		/// <summary>
		/// Gets the serial number from the device's USB string descriptor.
		/// </summary>
		/// <returns>The serial number if is available.  An empty string otherwise.</returns>
		public StringBuilder mcGetSerialNumber(System.IntPtr handle)
		{
			StringBuilder sb = new StringBuilder(DLL_STRING_SIZE);
			GetSerialNumber(handle, sb, DLL_STRING_SIZE);

			return sb;
		}

		/// <summary>
		/// Gets the device's input report length.
		/// </summary>
		/// <returns>The input report length.</returns>
		public uint mcGetInputReportLength (System.IntPtr handle)
		{
			return GetInputReportLength(handle);
		}
		/// <summary>
		/// Gets the device's output report length.
		/// </summary>
		/// <returns>The output report length.</returns>
		public uint mcGetOutputReportLength (System.IntPtr handle)
		{
			return GetOutputReportLength(handle);
		}
		
		/// <summary>
		/// Turns on or off automatic sending of WM_READ messages.
		/// </summary>
		/// <param name="value">True to turn automatic sending of WM_READ messages on, false to turn it off.</param>
		/// <returns>True if device is connected, false otherwise.</returns>
		public bool mcSetReadNotify (System.IntPtr handle, bool value)
		{
			return SetReadNotify(handle, value);
		}
		
		/// <summary>
		/// Indicates whether automatic sending of WM_READ messages is turned on.
		/// </summary>
		/// <returns>True if automatic sending of WM_READ messages is turned on, false if it's turned off.</returns>
		public bool mcIsReadNotifyEnabled (System.IntPtr handle)
		{
			return IsReadNotifyEnabled(handle);
		}

		/// <summary>
		/// Indicates whether the device is available.
		/// </summary>
		/// <returns>True if the device is available, false if it isn't.</returns>
		public bool mcIsAvailable(uint vendorId, uint productId)
		{
			// Needs no handle, so it can be checked before GetDeviceHandle has found one.
			return IsAvailable(vendorId, productId);
		}

		#endregion

		#region Custom Methods

		/// <summary>
		/// Method for finding a device handle based on the device serial number.
		/// </summary>
		/// <param name="serNum">The Serial number of the device.</param>
		/// <returns>The device handle if it is present in a device list.  Otherwise IntPtr.Zero is returned.</returns>
		public IntPtr GetDeviceHandle(string serNum)
		{
			// The item count is queried again on every pass, so the bound follows the list if it
			// changes during the scan.
			for (uint i=0; i<mcGetItemCount();++i)
			{
				// Each item value is cast to a handle and given to the serial number query, one
				// fresh 255-character builder per item.
				IntPtr temp = (IntPtr) mcGetItem(i);
				// Exact, case-sensitive match; with duplicate serial numbers the first item in
				// list order wins.
				if (mcGetSerialNumber(temp).ToString() == serNum)
					return temp;
			}

			// Also the result when the item list is empty.
			return IntPtr.Zero;
		}

		#endregion
	}
}
