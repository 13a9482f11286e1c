namespace nueMMS
{
    using System;
    using System.Windows.Forms;
    using System.Security.Cryptography;
    using System.Runtime.InteropServices;
    using Microsoft.WindowsMobile.PocketOutlook;

    class carrier
    {
        /* carriername is the mobile carrier and address is their mms gateway email address */
        public carrier(string carriername,string address)
        {
            this.carriername = carriername;
            this.address = address;
        }

        public string carriername { get; set; }
        public string address { get; set; }

        // overide ToString for the pocketform dropdown list so it shows the carriername instead of the namespace in Listbox items.
        public override string ToString()
        {
            return carriername;
        }
    }

    /// <summary>
    /// Holds one account name between setAccountName and forceSyncbyName. Each sync frees it, so
    /// the two calls must be paired in that order.
    /// </summary>
    class mapi
    {
        // mapi sync flag: account is given by name
        public const UInt32 MCF_ACCOUNT_IS_NAME = 0x0000001;
        // mapi account name from string
        private static IntPtr account;
        // set mapi account name from string
        public static void setAccountName(string name) 
        {
            // The BSTR allocated here is kept until forceSyncbyName frees it after the native
            // call, whatever that call returns.
            account = Marshal.StringToBSTR(name);
        }
        // import mapi api - native
        [DllImport("cemapi.dll", EntryPoint="MailSyncMessages")]
        public static extern int MailSyncMessages( IntPtr pszAccount, UInt32 dwFlags );
        // sync specific account mapi
        public static bool forceSyncbyName()
        {
            // manual mapi sync call
            int rc = MailSyncMessages( account, MCF_ACCOUNT_IS_NAME ); 
            // free the account name string
            Marshal.FreeBSTR( account );
            // return sucess
            if (rc == 0)
            {
                // Only a return code of zero counts as success. Any other value gives false.
                return true;
            }
            else
            {
                return false;
            }
            
        }
    }

}
