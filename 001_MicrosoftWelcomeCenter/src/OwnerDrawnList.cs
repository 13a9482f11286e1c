/*
 * Provides a list control that keeps the items, the selection, a vertical scroll bar and an
 * off-screen bitmap, leaving row drawing to a subclass. The scroll bar's Value is the top row's
 * index, LargeChange the number of whole rows that fit, and Maximum the last item index. OnResize
 * sets all three from ItemHeight, so ItemHeight must be set before the first resize. Scrolling,
 * EnsureVisible and the arrow keys repaint through Refresh, and selection changes are reported
 * through SelectedIndexChanged.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WelcomeCenter
{
        public  class  OwnerDrawnList : Control
        {
                /// <summary>
                /// Starts at 0; the SelectedIndex setter only accepts an index valid for Items at
                /// that moment.
                /// </summary>
                int selectedIndex ;
                ImageList imageList;
                Bitmap buffer;
                VScrollBar scrollbar;
                List<ListItem> items;
                /// <summary>
                /// Stays -1 until a subclass sets it; OnResize divides the client height by it.
                /// </summary>
                int itemHeight = -1 ;
                /// <summary>
                /// Cleared on the first resize, so the scroll bar width is scaled by DPI only once.
                /// </summary>
                bool resizeScrollbar = true;
                /// <summary>
                /// The scroll bar width is scaled by the screen DPI relative to 96.
                /// </summary>
                const int BASE_DPI = 96;

                class SelectionArgs : EventArgs
                {
                        public int index;

                        public SelectionArgs(int i){
                                index = i;
                        }
                }
                public OwnerDrawnList ()
                {
                        scrollbar = new VScrollBar ();
                        ScrollBar.Parent = this;
                        ScrollBar.Visible = true;
                        ScrollBar.SmallChange =1 ;
                        // Any change of scroll position, by the user or by EnsureVisible, repaints
                        // the whole control.
                        ScrollBar.ValueChanged += new EventHandler (ScrollValueChanged );
                        items = new List<ListItem> ();
                }

                public List<ListItem> Items{
                        get{
                                return items ;
                        }
                }
                public ImageList Images{
                        get{
                                // Created on first read so callers can add images without
                                // assigning a list.
                                if(imageList == null){
                                        imageList = new ImageList ();
                                }
                                return imageList ;
                        }
                        set{
                                imageList = value;
                        }
                }
                protected Bitmap Buffer{
                        get{
                                // Created on first use at the current size; OnResize replaces it
                                // whenever the size changes.
                                if (buffer == null)
                                        CreateBuffer ();

                                return buffer;
                        }
                }
                public int SelectedIndex{
                        get{ return selectedIndex ; }
                        set{ 
                                // Out-of-range values, including -1, are ignored with no event; a
                                // valid value raises SelectedIndexChanged even when it equals the
                                // current one.
                                if(value > -1 && value < Items.Count){
                                        selectedIndex = value;
                                        OnSelectedIndexChanged(EventArgs.Empty);
                                }
                        }
                }
                public  ListItem SelectedItem{
                        // With no items this throws, since selectedIndex is still 0.
                        get{ return Items[selectedIndex]; }
                }

                virtual protected int ItemHeight{
                        get { return itemHeight ; }
                        set { itemHeight = value ; }
                }
                protected VScrollBar ScrollBar{
                        get{ return  scrollbar ; }
                }
                public int[] VisibleItems{
                        get{ 
                                // Returns the top row index and ScrollBar.Value + DrawCount, the
                                // same inclusive bound CustomList's OnPaint loops to.
                                int[] vi = new int[2];
                                vi[0] = ScrollBar.Value;
                                vi[1] = ScrollBar.Value + DrawCount ;
                                return vi;
                        }
                }
                /// <summary>
                /// Rows from the top row to the end, capped at one page. Example: 10 items (Maximum
                /// 9), LargeChange 4 and Value 7 give 7 + 4 &gt; 9, so 9 - 7 + 1 = 3.
                /// </summary>
                protected int DrawCount{
                        get{
                                if(ScrollBar.Value + ScrollBar.LargeChange > ScrollBar.Maximum)
                                        return  (ScrollBar.Maximum - ScrollBar.Value + 1) ;
                                return ScrollBar.LargeChange;
                        }
                }
                void CreateBuffer ()
                {
                        if (buffer != null)
                                buffer.Dispose ();
                        // Kept at least 1x1, since a Bitmap cannot have a zero dimension.
                        buffer = new Bitmap (Math.Max (this.Width, 1), Math.Max (this.Height, 1));
                }

                void ScrollValueChanged (object o, EventArgs e)
                {
                        this.Refresh ();
                }

                /**
 * Whether the scroll position had to be changed to show the item.
 */		
                public bool EnsureVisible(int index){
                        // Moves the top row by the smallest amount that brings index onto the
                        // page: up to index itself, or down so index becomes the last whole row.
                        // Example: Value 5 and DrawCount 4 with index 12 gives Value 12 - 4 + 1 =
                        // 9. It repaints in every case and returns whether the top row moved.
                        bool refresh = false;
                        if(index < ScrollBar.Value)
                        {
                                ScrollBar.Value = index;
                                refresh = true;
                        }
                        else if(index >= ScrollBar.Value + DrawCount)
                        {
                                ScrollBar.Value = index - DrawCount + 1;
                                refresh = true;
                        }
                        this.Refresh() ;
                        return refresh;
                }

                protected override void OnKeyDown (KeyEventArgs e)
                {
                        switch(e.KeyCode)
                        {
                        // Down stops at the last item because Maximum is Items.Count - 1; Up stops
                        // at the first.
                        case Keys.Down:
                                if(SelectedIndex < 	ScrollBar.Maximum)
                                        EnsureVisible(this.SelectedIndex = this.SelectedIndex + 1);
                                break;
                        case Keys.Up:
                                if(SelectedIndex > ScrollBar.Minimum)
                                        EnsureVisible(this.SelectedIndex = this.SelectedIndex - 1);
                                break;
                        }

                        base.OnKeyDown (e);
                }

                // Up and Down are dialog keys on the desktop: ask for them, or OnKeyDown never sees them
                protected override bool IsInputKey (Keys keyData)
                {
                        return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey (keyData);
                }

                public event EventHandler SelectedIndexChanged ;
                protected virtual void OnSelectedIndexChanged (EventArgs e)
                {
                        // Copying to a local keeps the null check and the call on the same
                        // delegate, even if a handler is removed in between.
                        EventHandler handler = SelectedIndexChanged;

                        if (handler != null)
                                handler (this, e);
                }

                protected override void OnResize (EventArgs e)
                {
                        // Whole rows that fit, at least 1. Example: client height 200 with
                        // 48-pixel rows gives 4.
                        int drawCount = Math.Max (this.ClientSize.Height / ItemHeight, 1) ;

                        CreateBuffer ();
                        if(resizeScrollbar) {
                                resizeScrollbar = false;
                                using (Graphics g = Graphics.FromImage (this.Buffer))
                                        ScrollBar.Width = (int)(ScrollBar.Width *  (g.DpiX / BASE_DPI));
                        }
                        // The scroll bar sits at the right edge at full height, which is why
                        // CustomList subtracts its width from the text budget.
                        this.ScrollBar.Bounds =
                                new Rectangle (this.ClientSize.Width - ScrollBar.Width, 0,
                                        ScrollBar.Width, this.ClientSize.Height);
                        // The size of the list is enough to display all the items
                        // Disable the scrollbar
                        if (Items.Count > drawCount) {
                                ScrollBar.Visible = true ;
                                ScrollBar.LargeChange = drawCount;
                        } else {
                                // When every item fits, LargeChange equals the item count, so
                                // DrawCount covers the whole list from the top.
                                ScrollBar.Visible = false;
                                ScrollBar.LargeChange = Items.Count;
                        }
                        // With no items Maximum becomes -1.
                        ScrollBar.Maximum = Items.Count - 1 ;
                }

        }

}
