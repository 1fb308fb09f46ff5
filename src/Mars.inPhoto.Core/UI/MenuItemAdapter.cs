/*
 * Describes a menu entry once and builds it for two menu systems: a cached ToolStripItem for the
 * main menu and a fresh MenuItem for each context menu. The Text, Checked and Enabled setters push
 * their values through Update to whichever built items exist. Child entries in Items are built
 * recursively along with their parent. MenuItemSeparator overrides both factories to produce
 * separators.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.UI
{
    /// <summary>
    /// A menu item described once and shown both in the main menu (<see cref="ToolStripMenuItem"/>)
    /// and in the compact mode's context menu (<see cref="MenuItem"/>).
    /// </summary>
    public class MenuItemAdapter
    {
        /// <summary>
        /// Shared by both built items; a click in the context menu passes the tool strip item as
        /// the sender.
        /// </summary>
        private readonly EventHandler onClick;
        private ToolStripItem toolStripItem;
        private MenuItem menuItem;
        private string text;
        private bool isChecked;
        /// <summary>
        /// Items start enabled.
        /// </summary>
        private bool enabled = true;

        public MenuItemAdapter(string text)
            : this(text, null, null)
        {
        }

        public MenuItemAdapter(Image image)
            : this(null, image, null)
        {
        }

        public MenuItemAdapter(string text, Image image, EventHandler onClick)
        {
            this.text = text;
            Image = image;
            this.onClick = onClick;
            Items = new List<MenuItemAdapter>();
            ImageAlign = ContentAlignment.MiddleCenter;
            TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                Update();
            }
        }

        /// <summary>
        /// Set only through the constructor.
        /// </summary>
        public Image Image { get; private set; }
        public List<MenuItemAdapter> Items { get; private set; }
        public object Tag { get; set; }
        public Keys ShortcutKeys { get; set; }
        public string ShortcutKeyDisplayString { get; set; }
        /// <summary>
        /// Used as the displayed text whenever Text is null, as for items made with the image-only
        /// constructor.
        /// </summary>
        public string ContextMenuText { get; set; }
        public ToolStripItemAlignment Alignment { get; set; }
        public ContentAlignment ImageAlign { get; set; }
        public TextImageRelation TextImageRelation { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Update();
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                Update();
            }
        }

        /// <summary>The main menu's item, made once.</summary>
        public ToolStripItem GetToolStripItem()
        {
            // Built once and then returned unchanged; Alignment and the other creation-time
            // properties are read only here, so later changes to them do not reach the item.
            if (toolStripItem == null)
            {
                toolStripItem = CreateToolStripItem();
                toolStripItem.Alignment = Alignment;
                Update();
            }
            return toolStripItem;
        }

        /// <summary>A new item for a context menu.</summary>
        public MenuItem GetMenuItem()
        {
            // A new item on every call; only the latest one is kept, so earlier items no longer
            // receive Text, Checked or Enabled changes.
            menuItem = CreateMenuItem();
            Update();
            return menuItem;
        }

        protected virtual ToolStripItem CreateToolStripItem()
        {
            var item = new ToolStripMenuItem(Text ?? ContextMenuText, Image)
            {
                ShortcutKeyDisplayString = ShortcutKeyDisplayString,
                ImageAlign = ImageAlign,
                TextImageRelation = TextImageRelation
            };
            // Keys.None leaves the item's shortcut unset.
            if (ShortcutKeys != Keys.None)
            {
                item.ShortcutKeys = ShortcutKeys;
            }
            if (onClick != null)
            {
                item.Click += onClick;
            }
            // Children contribute their own cached items, so the whole submenu is built
            // recursively.
            item.DropDownItems.AddRange(Items.Select(x => x.GetToolStripItem()).ToArray());
            return item;
        }

        protected virtual MenuItem CreateMenuItem()
        {
            var item = new MenuItem(Text ?? ContextMenuText, Items.Select(x => x.GetMenuItem()).ToArray());
            if (onClick != null)
            {
                // The sender is the tool strip item, created here if it does not exist yet, so
                // handlers get the same sender from either menu.
                item.Click += (s, e) => onClick(GetToolStripItem(), e);
            }
            return item;
        }

        private void Update()
        {
            // Checked only applies to a ToolStripMenuItem; a separator skips it.
            var stripItem = toolStripItem as ToolStripMenuItem;
            if (stripItem != null)
            {
                stripItem.Checked = isChecked;
            }
            if (toolStripItem != null)
            {
                toolStripItem.Enabled = enabled;
                toolStripItem.Text = text ?? ContextMenuText;
            }
            if (menuItem != null)
            {
                menuItem.Text = text ?? ContextMenuText;
                menuItem.Checked = isChecked;
                menuItem.Enabled = enabled;
            }
        }
    }

    public class MenuItemSeparator : MenuItemAdapter
    {
        /// <summary>
        /// WinForms draws a MenuItem whose text is "-" as a separator line.
        /// </summary>
        public MenuItemSeparator()
            : base("-")
        {
        }

        protected override ToolStripItem CreateToolStripItem()
        {
            return new ToolStripSeparator();
        }

        protected override MenuItem CreateMenuItem()
        {
            return new MenuItem("-");
        }
    }
}
