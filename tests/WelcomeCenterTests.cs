/*
 * Tests the Welcome Center list on real shown forms, driving it with clicks, simulated key presses
 * and scroll bar values and checking the selection, the first visible row and painted pixels.
 * ShowList sizes each list by height in 48-pixel rows, so 144 shows three rows and 240 shows five.
 * The last test writes a string table to a temporary file and checks the localized strings that
 * NativeResourceManager reads from it. Each test disposes its form.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WelcomeCenter;
using Xunit;

public class WelcomeCenterTests
{
        // a CustomList that takes keys as the message loop hands them: PreProcessMessage first,
        // and only what it leaves (an input key) reaches the control's own WndProc and OnKeyDown
        class KeyedList : CustomList
        {
                public void Press (Keys key)
                {
                        // Reading Handle creates the window handle if needed, and the key code
                        // travels as the message's wParam.
                        Message m = Message.Create (Handle, 0x100 /* WM_KEYDOWN */, (IntPtr)key, IntPtr.Zero);
                        if (!PreProcessMessage (ref m))
                                WndProc (ref m);
                }
        }

        /// <summary>
        /// Makes "Item 0" to "Item count-1", and an empty array when count is 0.
        /// </summary>
        static string[] Titles (int count)
        {
                string[] titles = new string[count];
                for (int i = 0; i < count; i++)
                        titles[i] = "Item " + i;
                return titles;
        }

        // a shown form holding a list of these titles in 48-pixel rows, as many rows as fit in the height
        static KeyedList ShowList (int height, params string[] titles)
        {
                KeyedList list = new KeyedList ();
                for (int i = 0; i < titles.Length; i++)
                        list.Items.Add (new ListItem (titles[i], -1) { Tag = i });
                list.Size = new Size (240, height);
                Form form = new Form ();
                form.Controls.Add (list);
                // Showing the form creates the handles, so the Focus call and the later key
                // messages go to a live control.
                form.Show ();
                list.Focus ();
                return list;
        }

        static Bitmap Paint (CustomList list)
        {
                Bitmap shot = new Bitmap (list.Width, list.Height);
                list.DrawToBitmap (shot, new Rectangle (Point.Empty, list.Size));
                return shot;
        }

        [Fact]
        public void PaintsRowsWithTheSelectedOneHighlighted ()
        {
                KeyedList list = ShowList (240, Titles (4));
                list.BackColor = Color.White;
                list.SetFontSize ();
                list.SelectedIndex = 2;
                Bitmap shot = Paint (list);
                // The point at y = 2 * 48 + 24 is the middle of row 2, at the left edge, and
                // should be highlighted; the same spot in row 1 keeps the white background.
                Assert.Equal (SystemColors.Highlight.ToArgb (), shot.GetPixel (2, 2 * 48 + 24).ToArgb ());
                Assert.Equal (Color.White.ToArgb (), shot.GetPixel (2, 1 * 48 + 24).ToArgb ());
                list.FindForm ().Dispose ();
        }

        [Fact]
        public void TitleTooLongForOneLineWrapsInItsRow ()
        {
                // The list is three rows high; the long first title has to wrap inside row 0.
                KeyedList list = ShowList (144, "Transfer music, pictures and video", "Item 1");
                list.SelectedIndex = 1;
                list.SetFontSize ();
                Bitmap shot = Paint (list);
                // the text lines of the first row: runs of pixel rows holding dark text
                int lines = 0;
                bool inText = false;
                // Scans the 48 pixel rows of row 0 from column 47 rightward, and counts a line
                // each time a row with a pixel darker than 0.3 brightness follows a row without
                // one.
                for (int y = 0; y < 48; y++)
                {
                        bool text = false;
                        for (int x = 47; x < list.Width; x++)
                                text |= shot.GetPixel (x, y).GetBrightness () < 0.3;
                        if (text && !inText)
                                lines++;
                        inText = text;
                }
                Assert.Equal (2, lines);
                list.Width = 40; // too narrow for any text: the smallest font, not a failed resize
                list.FindForm ().Dispose ();
        }

        [Fact]
        public void ClickSelectsTheRowUnderThePointCountingTheScroll ()
        {
                KeyedList list = ShowList (144, Titles (10));
                int changes = 0;
                list.SelectedIndexChanged += delegate { changes++; };
                // y = 60 falls in 48..95, the second row, so the index is 1 and the change event
                // fires once.
                Assert.True (list.HandleClick (10, 60));
                Assert.Equal (1, list.SelectedIndex);
                Assert.Equal (1, changes);

                list.EnsureVisible (9);
                // Three rows fit, so showing item 9 puts item 7 first.
                Assert.Equal (7, list.VisibleItems[0]);
                // y = 100 is the third visible row (96..143), so the index is 7 + 2 = 9.
                Assert.True (list.HandleClick (10, 100));
                Assert.Equal (9, list.SelectedIndex);
                Assert.Equal (9, list.SelectedItem.Tag);
                list.FindForm ().Dispose ();

                list = ShowList (144, Titles (2));
                // Only two items exist, so the third row is empty; the click fails and the first
                // item stays selected.
                Assert.False (list.HandleClick (10, 100));
                Assert.Equal (0, list.SelectedIndex);
                list.FindForm ().Dispose ();
        }

        [Fact]
        public void UpAndDownMoveTheSelectionAndScroll ()
        {
                KeyedList list = ShowList (144, Titles (10));
                for (int i = 0; i < 4; i++)
                        list.Press (Keys.Down);
                Assert.Equal (4, list.SelectedIndex);
                // Four presses move the selection from 0 to 4, and the view scrolls just far
                // enough to show rows 2, 3 and 4.
                Assert.Equal (2, list.VisibleItems[0]);
                list.Press (Keys.Up);
                Assert.Equal (3, list.SelectedIndex);
                list.FindForm ().Dispose ();
        }

        [Fact]
        public void ScrollBarShowsOnlyWhenItemsDoNotFit ()
        {
                KeyedList list = ShowList (240, Titles (3));
                // Controls[0] is the list's scroll bar, and three items fit in five rows.
                Assert.False (list.Controls[0].Visible);
                list.FindForm ().Dispose ();

                list = ShowList (144, Titles (10));
                Assert.True (list.Controls[0].Visible);
                list.SelectedIndex = 8;
                Assert.Equal (6, list.VisibleItems[0]);
                ((VScrollBar)list.Controls[0]).Value = 7;
                Assert.Equal (SystemColors.Highlight.ToArgb (), Paint (list).GetPixel (2, 1 * 48 + 24).ToArgb ());
                // collapsed (as when minimised) with the last row chosen, the list keeps that row in view
                list.SelectedIndex = 9;
                list.Height = 0;
                Assert.Equal (9, list.VisibleItems[0]);
                list.FindForm ().Dispose ();
        }

        [Fact]
        public void LoadsTheLocalizedStringsFromTheLibrary ()
        {
                string rc = Path.GetTempFileName ();
                File.WriteAllLines (rc, new[] { "STRINGTABLE", "BEGIN",
                        "20737 \"Willkommen\"", "20738 \"Zurück\"", "20739 \"Ansicht\"", "20740 \"Fehler\"",
                        "20741 \"Assistent fehlgeschlagen\"", "20742 \"Aus\"", "20743 \"Ein\"", "END" });
                using (NativeResourceManager strings = new NativeResourceManager (rc))
                {
                        Assert.Equal (new[] { "Willkommen", "Zurück", "Ansicht", "Fehler", "Assistent fehlgeschlagen", "Aus", "Ein" },
                                new[] { strings.Title, strings.Back, strings.View, strings.Error,
                                        strings.ErrorWizard, strings.DisabledPlugin, strings.EnabledPlugin });
                        // An id past the last one in the table gives null, not an exception.
                        Assert.Null (strings.GetString (20744));
                }
                File.Delete (rc);
                // Once the file is deleted, construction fails with FileNotFoundException.
                Assert.Throws<FileNotFoundException> (() => new NativeResourceManager (rc));
        }
}
