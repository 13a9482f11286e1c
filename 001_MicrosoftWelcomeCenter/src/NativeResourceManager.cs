using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Microsoft.WelcomeCenter
{
    /// <summary>
    /// This managed resource class loads resources from native code 
    /// for this module.
    /// </summary>
    public sealed class NativeResourceManager : IDisposable
    {
        /// <summary>
        /// Enumerates the resource ids
        /// </summary>
        private enum ResID
        {
            /// <summary>
            /// These IDs must match the string table in the library named to the constructor. Only
            /// the values from title onward are loaded.
            /// </summary>
            WCResBase                   = 20736,
            title                       = 20737,
            back                        = 20738,
            view                        = 20739,
            error                       = 20740,
            errorWizard                 = 20741,
            disabledPlugin              = 20742,
            enabledPlugin               = 20743,
        };

        IntPtr  libraryHandle;
        private String   title;
        private String   view;
        private String   back;
        private String   error;
        private String   errorWizard;

        private String   disabledPlugin;
        private String   enabledPlugin;

        /// <summary>
        /// Get disabled detail plugin name 
        /// </summary>
        public String DisabledPlugin    { get { return this.disabledPlugin; } }

        /// <summary>
        /// Get enabled detail plugin name
        /// </summary>
        public String EnabledPlugin     { get { return this.enabledPlugin; } }

        /// <summary>
        /// Get the title localized string.
        /// </summary>
        public String Title             { get { return title; }}
        /// <summary>
        /// Get the view localized string.
        /// </summary>
        public String View              { get { return view; }}
        /// <summary>
        /// Get the back localized string.
        /// </summary>
        public String Back              { get { return back; }}
        /// <summary>
        /// Get the error localized string.
        /// </summary>
        public String Error             { get { return error; }}
        /// <summary>
        /// Get the error localized srting for wizard
        /// </summary>
        public String ErrorWizard       { get { return errorWizard; } }

        /// <summary>
        /// Loads the resv.
        /// </summary>
        public NativeResourceManager(string libraryName)
        {
           
            // A library loaded as a data file only has its resources mapped, and none of its code
            // runs.
            libraryHandle = SafeNativeMethods.LoadLibraryExW(libraryName, IntPtr.Zero, SafeNativeMethods.LOAD_LIBRARY_AS_DATAFILE);


            if (IntPtr.Zero == libraryHandle)
            {
                // The finalizer still runs on an instance whose constructor threw. Dispose(false)
                // sees the zero handle and skips FreeLibrary.
                throw new System.IO.FileNotFoundException();
            }
            LoadAllString();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~NativeResourceManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <param name="id">The id.</param>
        public String GetString(int id)
        {
            // With no buffer, the CE LoadStringW returns a pointer into the mapped string resource
            // instead of copying it. The 16-bit length of the string sits just before that
            // pointer.
            IntPtr Resource = SafeNativeMethods.LoadStringW( libraryHandle, (uint)id, null, IntPtr.Zero);

            if (IntPtr.Zero == Resource)
            {
                // A missing string makes the matching property null.
                return null;
            }

            IntPtr lengthLoc = new IntPtr(Resource.ToInt64() - Marshal.SizeOf(typeof(ushort)));
            // The stored count is read as unsigned and taken to include a trailing null, so one is
            // subtracted. Example: a count of 6 yields 5 characters.
            int stringLength = (ushort)Marshal.ReadInt16(lengthLoc) - 1;

            String resString = Marshal.PtrToStringUni(Resource, stringLength);

            // Keeps the instance, and so the library mapping, from being finalized until the text
            // has been copied out of the resource.
            GC.KeepAlive(this);

            return resString;
        }
        /// <summary>
        /// Loads all strings into array.
        /// </summary>
        public void LoadAllString()
        {
            // Every string is copied into managed memory here, so the properties stay usable after
            // Dispose frees the library.
            this.title = GetString((int)ResID.title);
            this.view = GetString((int)ResID.view);
            this.back = GetString((int)ResID.back);
            this.error = GetString((int)ResID.error);
            this.errorWizard = GetString((int)ResID.errorWizard);
            this.disabledPlugin = GetString((int)ResID.disabledPlugin);
            this.enabledPlugin = GetString((int)ResID.enabledPlugin);
        }

        /// <summary>
        /// Private safe method group
        /// </summary>
        private sealed class SafeNativeMethods
        {
            /// <summary>
            /// This module is mapped as a data file. The function does not resolve
            /// references to export symbols in this module.
            /// </summary>
            internal const UInt32 DONT_RESOLVE_DLL_REFERENCES = 1;

            /// <summary>
            /// If this value is specified, the system maps the file into the process's
            /// virtual address space as if it were a data file.
            /// </summary>
            internal const UInt32 LOAD_LIBRARY_AS_DATAFILE = 2;

            /// <summary>
            /// Loads the specified module into the address space of the calling process.
            /// </summary>
            /// <param name="lpLibFileName">
            /// Pointer to a null-terminated string that specifies the name of the module
            /// to load.
            /// </param>
            /// <param name="hFile">Reserved.</param>
            /// <param name="dwFlags">
            /// Specifies the action to be taken when loading the module.
            /// </param>
            /// <returns></returns>
            [DllImport("coredll.dll", EntryPoint = "LoadLibraryExW", SetLastError = true)]
            internal extern static IntPtr LoadLibraryExW(string lpLibFileName, IntPtr hFile, UInt32 dwFlags);

            /// <summary>
            /// Frees the loaded dynamic-link library (DLL) module and, if necessary,
            /// decrements its reference count. When the reference count reaches zero,
            /// the module is unloaded from the address space of the calling process
            /// and the handle is no longer valid.
            /// </summary>
            /// <param name="hLibModule">Handle to the loaded DLL module.</param>
            /// <returns>Indicates if the operation succeeded.</returns>
            [DllImport("coredll.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
           internal extern static int FreeLibrary(IntPtr hLibModule);

            /// <summary>
            /// Loads the specified string resource from the executable (.exe) or
            /// dynamic-link library (DLL) file associated with a specified module.
            /// This function copies a string into a buffer as UNICODE (UCS-2) characters,
            /// and then adds a terminating null character.
            /// </summary>
            /// <param name="hInstance">
            /// Handle to an instance of the module whose executable file contains
            /// the string resource.
            /// </param>
            /// <param name="uID">
            /// Specifies the identifier of the string to be loaded.
            /// </param>
            /// <param name="lpBuffer">
            /// Pointer to the buffer to 
            /// receive a null-terminated UNICODE (UCS-2) string.
            /// </param>
            /// <param name="cchBufferMax">
            /// Specifies the size, in characters, of the buffer.
            /// </param>
            /// <returns></returns>
            [DllImport("coredll.dll", EntryPoint = "LoadStringW", SetLastError = true)]
            internal extern static IntPtr LoadStringW(
                IntPtr hInstance,
                UInt32 uID,
                StringBuilder lpBuffer,
                IntPtr cchBufferMax
            );

            private SafeNativeMethods() { }
        }
        #region IDisposable Members

        /// <summary>
        /// Disposes the instance
        /// </summary>
        private void Dispose(bool disposing)
        {
            // The handle is cleared after freeing, so later Dispose calls and the finalizer do
            // nothing.
            if (IntPtr.Zero != libraryHandle)
            {
                SafeNativeMethods.FreeLibrary(this.libraryHandle);
                GC.KeepAlive(this);
                this.libraryHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The library is already freed, so the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
