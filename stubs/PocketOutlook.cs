// Stand-in for Microsoft.WindowsMobile.PocketOutlook, Windows Mobile's Pocket Outlook
// assembly, which only Windows Mobile has. nueMMS.cs imports the namespace and calls
// nothing of it, so the namespace alone is declared here.
namespace Microsoft.WindowsMobile.PocketOutlook
{
}
