/*
 * Holds one row's title and icon index for OwnerDrawnList and CustomList; both are fixed at
 * construction, and only Tag can change later.
 */
namespace Microsoft.WelcomeCenter
{
        public class  ListItem
        {
                int icon ;
                string title;
                object tag;

                /// <summary>
                /// Index into the list's ImageList; CustomList draws no icon when it is negative or
                /// past the end.
                /// </summary>
                public int IconIndex{
                        get{
                                return icon;
                        }
                }
                public string Title{
                        get{
                                return title;
                        }
                }
                public object Tag{
                        get{
                                return tag;
                        }
                        set{
                                tag = value;
                        }
                }

                public ListItem(string t, int index){
                        icon = index;
                        title = t;
                }
        }
}
