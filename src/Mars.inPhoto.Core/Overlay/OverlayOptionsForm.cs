/*
 * A modal dialog that lists overlay items beside a colour swatch. The caller sets the items and
 * title, preselects an item and a colour, and reads SelectedItem and SelectedColor after OK. The
 * chosen colour is kept only as the swatch panel's BackColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.Overlay
{
    internal partial class OverlayOptionsForm : Form
    {
        public OverlayOptionsForm()
        {
            InitializeComponent();
            btnChangeColor.Click += OnChangeColorClick;
        }

        private void OnChangeColorClick(object sender, EventArgs e)
        {
            // Cancelling the colour picker keeps the previous swatch colour.
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                SelectedColor = colorDialog.Color;
            }
        }

        public object SelectedItem
        {
            get { return itemList.SelectedItem; }
            // SetItems must run first so that the value exists in the list. ShowOverlayOptions
            // keeps that order.
            set { itemList.SelectedItem = value; }
        }

        public Color SelectedColor
        {
            get { return panColor.BackColor; }
            set { panColor.BackColor = value; }
        }

        internal void SetItems(object[] items)
        {
            // AddRange appends to the list, so calling it twice lists every item twice.
            itemList.Items.AddRange(items);
        }

        public void SetTitle(string title)
        {
            Text = title;
        }
    }
}
