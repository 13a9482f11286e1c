/*
 * Builds a window listing eight setup tasks, titled from the localized strings found in a resource
 * library whose path comes from the first command-line argument or defaults to WelcomeCenter.rc
 * beside the executable. Each row gets one of four solid-colour 32x32 placeholder icons, cycled by
 * the row's position. Mouse presses on the list are passed to its HandleClick with the press
 * coordinates. The list fills the form and holds keyboard focus from the start.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.WelcomeCenter
{
        /// <summary>
        /// Example: the Welcome Center list in a window titled from the localized strings
        /// </summary>
        public class Example : Form
        {
                static readonly string[] TITLES = {
                        "Set the date and time", "Set up e-mail", "Personalize your device",
                        "Set a password to protect your device", "Add or remove programs",
                        "Connect to the Internet", "Transfer music, pictures and video", "Learn more"
                };
                static readonly Color[] ICON_COLORS = { Color.SteelBlue, Color.SeaGreen, Color.DarkOrange, Color.Firebrick };

                public Example (string library)
                {
                        // The using block disposes the manager once the title is read, and nothing
                        // else in this form reads from it.
                        using (NativeResourceManager strings = new NativeResourceManager (library))
                        {
                                this.Text = strings.Title;
                        }
                        CustomList list = new CustomList ();
                        // placeholder icons: a coloured square each
                        list.Images.ImageSize = new Size (32, 32);
                        foreach (Color color in ICON_COLORS)
                        {
                                Bitmap icon = new Bitmap (32, 32);
                                using (Graphics g = Graphics.FromImage (icon))
                                        g.Clear (color);
                                list.Images.Images.Add (icon);
                        }
                        for (int i = 0; i < TITLES.Length; i++)
                                list.Items.Add (new ListItem (TITLES[i], i % ICON_COLORS.Length));
                        // Without this handler a click would not change the selection, because the
                        // constructor wires nothing else to HandleClick.
                        list.MouseDown += delegate (object sender, MouseEventArgs e) { list.HandleClick (e.X, e.Y); };
                        list.Dock = DockStyle.Fill;
                        this.Controls.Add (list);
                        // Without this, keys pressed when the window opens would not reach the
                        // list.
                        this.ActiveControl = list;
                }

                [STAThread]
                static void Main (string[] args)
                {
                        string library = args.Length > 0 ? args[0]
                                : Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "WelcomeCenter.rc");
                        Application.Run (new Example (library));
                }
        }
}
