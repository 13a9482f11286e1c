/*
 * Draws a scrolling list of icon-and-title rows into the base class's off-screen bitmap, then
 * copies that bitmap to the screen in one step. On each resize the base class first lays out the
 * scroll bar and buffer. The selected row is then scrolled into view. Last, SetFontSize picks the
 * largest font whose widest title and tallest text fit beside the icon. If that font would be too
 * small, it switches to a two-line layout sized on the longer half of each title. The chosen font
 * and its line height are kept in textFont and textHeight, which OnPaint reads to place each
 * title. Selection changes from HandleClick or the arrow keys raise SelectedIndexChanged, and its
 * handler scrolls the new row into view.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Globalization;

namespace Microsoft.WelcomeCenter
{
        /// <summary>
        /// List class used in the My Device of Windows Mobile
        /// </summary>
        public class CustomList : OwnerDrawnList
        {
                /// <summary>
                /// The icon cell is a fixed 32x32 pixel square drawn 5 pixels from the left edge;
                /// titles start TEXT_OFFSETX further right, at x = 32 + 5 + 10 = 47.
                /// </summary>
                const int IMG_H = 32;
                const int IMG_W = 32;
                const int IMG_OFFSETX = 5;
                const int TEXT_OFFSETX = 10;
                /// <summary>
                /// Point size of the constructor's font; SetFontSize measures with a font two
                /// points smaller before fitting.
                /// </summary>
                const int TEXT_SIZE = 12;
                private static readonly Pen LINE_PEN = new Pen(Color.DarkGray);
                private static readonly SolidBrush HIGHLIGHT_BRUSH = new SolidBrush(SystemColors.Highlight);
                private static readonly SolidBrush SELECTED_BRUSH = new SolidBrush(SystemColors.HighlightText);
                private static readonly SolidBrush NORMAL_BRUSH = new SolidBrush(SystemColors.WindowText);
                /// <summary>
                /// Rebuilt from the current BackColor by the constructor and by the BackColor
                /// setter, so OnPaint fills with whatever colour was last set.
                /// </summary>
                private SolidBrush BACK_BRUSH;
                const int LINE_START_PIXEL = 1;
                const int LINE_STOP_PIXEL = 2;
                /// <summary>
                /// Owned by this control: SetFontSize and CalcFontSize dispose the old font each
                /// time they replace it, and OnPaint draws titles with whichever font CalcFontSize
                /// left here.
                /// </summary>
                private Font textFont;
                private Rectangle imageRect;
                /// <summary>
                /// Pixel height of one line of text at the fitted font, set at the end of
                /// SetFontSize and used by OnPaint to place one or two lines in a row; it stays 0
                /// until SetFontSize runs with items.
                /// </summary>
                int textHeight;
                /// <summary>
                /// Regular for Chinese, Korean and Japanese UI cultures, Bold for all others; every
                /// font this control creates reuses it.
                /// </summary>
                FontStyle fontStyle;

                /// <summary>
                /// Backing store for StopDrawing; while true, OnPaint draws nothing and the screen
                /// keeps its last image.
                /// </summary>
                bool stopDraw = false ;
                /// <summary>
                /// Sets the smallest line height SetFontSize will measure against, since the sample
                /// has both a capital and a descending letter.
                /// </summary>
                private static readonly String TALL_STRING = "Ly";

                /// <summary>
                /// Custome control, sub-class of the owner drawn list
                /// </summary>
                public CustomList ()
                {
                        // get font information of current cluture info
                        string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                        if (lang.Equals ("zh") || lang.Equals ("ko") || lang.Equals ("ja"))
                        {
                                fontStyle = FontStyle.Regular;
                        }
                        else
                        {
                                fontStyle = FontStyle.Bold;
                        }
                        // Built before any measuring, so OnPaint still has a font if SetFontSize
                        // returns early on an empty list.
                        textFont = new Font (Font.Name, TEXT_SIZE, fontStyle);
                        BACK_BRUSH = new SolidBrush (this.BackColor);
                        // Reading Images creates an empty ImageList in the base class if none was
                        // assigned yet.
                        imageRect = new Rectangle (0, 0, Images.ImageSize.Width, Images.ImageSize.Height);

                        // Rows are 48 pixels tall; OnPaint draws the 32-pixel icon 8 pixels down,
                        // which centres it: (48 - 32) / 2 = 8.
                        this.ItemHeight = 48 ;
                        this.SelectedIndexChanged += new EventHandler (this.HandleSelectedIndexChanged);
                }

                protected override void OnResize (EventArgs e)
                {
                        // The base call must come first: it recreates the buffer and sets the
                        // scroll bar's width, LargeChange and Maximum, which EnsureVisible
                        // (through DrawCount) and SetFontSize's width budget then read.
                        base.OnResize (e);

                        this.EnsureVisible (this.SelectedIndex);

                        this.SetFontSize();
                }

                /// <summary>
                /// Fits textFont and textHeight to the current width and titles. It first looks for
                /// a single-line size; if that line comes out 16 pixels tall or less, it refits on
                /// the longer half of each title, with up to 20 pixels per line so two lines fit in
                /// a row. Call it after items change or the width changes; with no items it keeps
                /// the current font.
                /// </summary>
                public void SetFontSize()
                {
                        // no item
                        if(Items.Count == 0) return ;

                        string longestString  = ""; // string has maximal width
                        int maxWidth = 0;
                        int maxHeight = 0;
                        string longestHalf ;
                        string tallString = CustomList.TALL_STRING;
                        // Width budget for a title: control width minus scroll bar, icon and both
                        // offsets, cut to 90%. Example: width 240 and a 13-pixel scroll bar give
                        // 240 - 13 - 32 - 5 - 10 = 180, then 180 * 9 / 10 = 162.
                        int maxLength = this.Size.Width - this.ScrollBar.Width - IMG_W 
                                - IMG_OFFSETX - TEXT_OFFSETX;
                        maxLength *= 9;
                        maxLength /= 10;
                        this.textFont.Dispose();
                        this.textFont = GetTestFont();
                        // Measuring on a Graphics from the buffer keeps results consistent with
                        // the surface OnPaint draws on.
                        Graphics g = Graphics.FromImage (this.Buffer);
                        maxHeight = (int)g.MeasureString (CustomList.TALL_STRING,textFont ).Height ;
                        foreach (ListItem item in this.Items)
                        {
                                // One pass finds both the widest title, which limits the font by
                                // width, and the tallest one, which replaces the sample if it
                                // measures taller.
                                int realWidth = (int) g.MeasureString(item.Title,textFont).Width ;
                                int itemHeight = (int) g.MeasureString(item.Title,textFont).Height ;
                                if(itemHeight > maxHeight){
                                        tallString = item.Title ;
                                        maxHeight = itemHeight ;
                                }
                                if(realWidth > maxWidth)
                                {
                                        longestString = item.Title ;
                                        maxWidth = realWidth ;
                                }
                        }
                        // Single-line attempt, with the height capped at the icon height of 32
                        // pixels.
                        maxHeight = CalcFontSize (longestString, tallString, maxLength, IMG_H);
                        // A line of 16 pixels or less counts as too small, so titles are split at
                        // a space and fitted as two lines instead.
                        if (maxHeight <= 16)
                        {
                                longestString = "";
                                maxWidth = 0;
                                this.textFont.Dispose();
                                this.textFont = GetTestFont();
                                foreach (ListItem item in this.Items)
                                {
                                        // Only the width target changes in this pass; tallString
                                        // from the first pass still sets the height limit.
                                        longestHalf = GetLongestHalf (item.Title);
                                        int realWidth = (int)g.MeasureString (longestHalf, textFont).Width ;
                                        if (realWidth > maxWidth)
                                        {
                                                longestString = longestHalf;
                                                maxWidth = realWidth;
                                        }
                                }
                                // The cap becomes 32 * 5 / 8 = 20 pixels per line, so two lines
                                // stay inside the 48-pixel row.
                                maxHeight = CalcFontSize (longestString, tallString, maxLength, (IMG_H * 5 / 8));
                        }
                        maxWidth = (int)g.MeasureString (longestString, textFont).Width;
                        g.Dispose ();
                        this.textHeight = maxHeight;
               }

                /// <summary>
                /// Returns a new 10-point font in the current style; the caller owns it and must
                /// dispose it.
                /// </summary>
                public Font GetTestFont()
                {
                        return new Font (this.Font.Name, TEXT_SIZE - 2, fontStyle);
                }

                /// <summary>
                /// Steps the point size up from 1 until longStr is at least maxLength wide or
                /// tallStr at least maxHeight tall, then keeps the size just below that in
                /// textFont, never below 1. Example: if size 9 is the first where longStr measures
                /// 162 or more against a limit of 162, textFont ends at size 8. Returns tallStr's
                /// height at the kept size, which SetFontSize stores as textHeight.
                /// </summary>
                public int CalcFontSize(string longStr,string tallStr,int maxLength,int maxHeight)
                {
                        int maxWidth = 0;
                        int calHeight = 0;
                        int test = 0;
                        Graphics g = Graphics.FromImage (this.Buffer);
                        do {
                                test++;
                                // Each trial font is disposed before the next one is made, so only
                                // the final font survives.
                                this.textFont.Dispose ();
                                this.textFont = new Font (Font.Name, test, fontStyle);
                                maxWidth = (int) g.MeasureString(longStr ,textFont).Width ;
                                calHeight = (int) g.MeasureString(tallStr ,textFont).Height ;
                        } while(maxWidth < maxLength && calHeight < maxHeight) ;
                        this.textFont.Dispose();
                        this.textFont = new Font (Font.Name, Math.Max (test - 1, 1), fontStyle);
                        calHeight = (int) g.MeasureString(tallStr ,textFont).Height ;
                        g.Dispose ();
                        return calHeight;
                }

                /// <summary>
                /// Finds the space nearest the middle, testing left of centre before right at each
                /// distance, and returns the longer piece. A space at or left of the middle yields
                /// the text from that space to the end; one right of it yields the text before it.
                /// Example: "Hello big world" (15 characters) has middle 7 and at distance 2 finds
                /// the space at index 5, returning " big world". With no space the whole string
                /// comes back.
                /// </summary>
                private string GetLongestHalf (string input)
                {
                        int distance = 0;
                        string longestHalf = input;
                        while ((input.Length / 2 - distance) >0)
                        {
                                if (input[input.Length / 2 - distance] == ' ')
                                {
                                        longestHalf = input.Substring (input.Length / 2 - distance);
                                        break;
                                }
                                if (input[input.Length / 2 + distance] == ' ')
                                {
                                        longestHalf = input.Substring (0, input.Length / 2 + distance);
                                        break;
                                }
                                distance++;
                        }
                        return longestHalf;
                }

                /// <summary>
                /// Indicates whether we want to stopdraw or not
                /// </summary>
                public bool StopDrawing{
                        set{
                                stopDraw = value;
                        }
                        get{
                                return stopDraw;
                        }
                }
                /// <summary>
                /// Handle click event of the mouse
                /// </summary>
                /// <param name="x">mouse x position</param>
                /// <param name="y">mouse y position</param>
                /// <returns></returns>
                public  bool HandleClick(int x, int y)
                {
                        // Calculate which item has been clicked
                        int selectedIndex = y / this.ItemHeight ;
                        // adjust index by scroll position
                        selectedIndex += this.ScrollBar.Value;

                        // Invalid index, return without changing anything
                        if(selectedIndex >= Items.Count){
                                // Taps below the last row change nothing. Example: y = 100 with
                                // 48-pixel rows is row 2; with the scroll bar at 3 that is index
                                // 5, rejected if the list has 5 or fewer items.
                                return false;
                        }

                        // select this item
                        this.SelectedIndex = selectedIndex ;
                        // Setting SelectedIndex raises SelectedIndexChanged, whose handler scrolls
                        // to the row and repaints.
                        return true ;
                }

                /// <summary>
                /// Handle selection changed event.
                /// </summary>
                private void
                        HandleSelectedIndexChanged(
                                object sender,
                                EventArgs e
                                )
                {
                        // EnsureVisible repaints even when no scrolling is needed, so the new
                        // highlight always shows.
                        this.EnsureVisible(this.SelectedIndex);
                }

                /// <summary>
                /// Back color of the control
                /// </summary>
                public override Color BackColor {
                        get{
                                return base.BackColor ;
                        }
                        set{
                                base.BackColor = value ;

                                // The brush captures the colour when it is created, so it is
                                // replaced each time the colour changes.
                                BACK_BRUSH = new SolidBrush (this.BackColor) ;
                        }
                }

                // dont need to fill background since entire control is redrawn everytime
                protected override void OnPaintBackground (PaintEventArgs e)
                {
                } 

                /// <summary>
                /// Draws every visible row into the off-screen buffer, then copies the buffer to
                /// the screen in one DrawImage; together with the empty OnPaintBackground this
                /// avoids flicker.
                /// </summary>
                protected override void OnPaint (PaintEventArgs e)
                {
                        if(StopDrawing)
                                return ;
                        ImageAttributes imgAttr = new ImageAttributes();
                        // White pixels in the icons are treated as transparent.
                        imgAttr.SetColorKey( Color.White, Color.White );
                        SolidBrush textBrush;
                        Graphics g = Graphics.FromImage (this.Buffer);
                        g.FillRectangle (BACK_BRUSH, e.ClipRectangle);
                        int itemsY = 0;
                        // Runs through ScrollBar.Value + DrawCount inclusive, one past the last
                        // whole row, so a partly shown row at the bottom is drawn too; the
                        // Items.Count check stops at the end of the list.
                        for(int index = ScrollBar.Value; index <= ScrollBar.Value + DrawCount; index ++)
                        {
                                if(index >= Items.Count)
                                        break ;
                                ListItem item = Items[index] ;
                                if(index == SelectedIndex){
                                        g.FillRectangle (HIGHLIGHT_BRUSH, 0, itemsY, e.ClipRectangle.Width, this.ItemHeight);
                                        textBrush =  SELECTED_BRUSH ;
                                }
                                else{
                                        textBrush = NORMAL_BRUSH ;
                                }
                                // Draw region line
                                g.DrawLine (LINE_PEN, LINE_START_PIXEL, itemsY + ItemHeight, e.ClipRectangle.Width,
                                        itemsY + ItemHeight);
                                // An IconIndex of -1 or past the end of the ImageList draws no
                                // icon.
                                if(Images.Images.Count > item.IconIndex && item.IconIndex > -1)
                                {
                                        g.DrawImage (Images.Images[item.IconIndex],
                                                new Rectangle (IMG_OFFSETX, itemsY + 8, IMG_W, IMG_H),
                                                0, 0, IMG_W, IMG_H, GraphicsUnit.Pixel, imgAttr);
                                }
                                // Same width budget as in SetFontSize, but taken from the clip
                                // rectangle and without the 90% cut.
                                int maxLength = e.ClipRectangle.Width - this.ScrollBar.Width 
                                        - IMG_W - IMG_OFFSETX - TEXT_OFFSETX;
                                int showPosition = 0;
                                // A title wider than the budget wraps, so its block starts one
                                // full line above the row's middle; otherwise a single line is
                                // centred. Example: a 48-pixel row at itemsY 0 with textHeight 14
                                // puts wrapped text at y 10 and a single line at y 17.
                                int offset = itemsY + ItemHeight / 2 - textHeight;
                                int offsetYPos = itemsY + ItemHeight / 2 - textHeight / 2;
                                int stringHeight = 0;
                                if(maxLength <= g.MeasureString (item.Title, textFont).Width)
                                {
                                        showPosition = offset;
                                        // The layout rectangle runs from the text's start down to
                                        // the row's bottom edge, which is where DrawString wraps
                                        // the title. With the numbers above that is 48 - 10 = 38
                                        // pixels.
                                        stringHeight = ItemHeight - (offset - itemsY);
                                }
                                else{
                                        showPosition = offsetYPos;
                                        stringHeight = ItemHeight - (offsetYPos - itemsY);
                                }
                                g.DrawString (item.Title ,textFont,textBrush ,
                                        new RectangleF (IMG_W + IMG_OFFSETX + TEXT_OFFSETX,
                                                showPosition,maxLength,stringHeight));
                                itemsY += ItemHeight;
                        }
                        g.Dispose() ;
                        imgAttr.Dispose ();
                        e.Graphics.DrawImage (Buffer, this.Bounds.X, this.Bounds.Y);
                }
        }
}
