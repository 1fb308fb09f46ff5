/*
 * Holds the current grid and crosshair overlays for one IHasOverlay target and registers a
 * callback that draws both. Each choice is an index into one of two static arrays, read from
 * settings at construction. Picking through the dialog stores the new index and colour and saves
 * the settings at once. Because the arrays are static, the item instances and their colours are
 * shared by every controller in the process.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mars.inPhoto.Core.Properties;
using Mars.Common.Controls;

namespace Mars.inPhoto.Core.Overlay
{
    internal class OverlayController
    {
        /// <summary>
        /// The array position is what gets persisted as OverlayGridType, so reordering or inserting
        /// entries changes what saved settings select. The "8" entries use 7 lines to make 8 bands.
        /// </summary>
        private static readonly OverlayItem[] grids = new OverlayItem[]
                                                          {
                                                              new OverlayItem.None(),
                                                              new Grid(Resources.OverlayItem_Horizontal_8, 0, 7),
                                                              new Grid(Resources.OverlayItem_Vertical_8, 7, 0),
                                                              new Grid(Resources.OverlayItem_Grid_3_x_3, 2, 2),
                                                              new Grid(Resources.OverlayItem_Grid_6_x_6, 5, 5),
                                                              new Grid(Resources.OverlayItem_Grid_9_x_9, 8, 8)
                                                          };

        /// <summary>
        /// The position is persisted as OverlayCrossHairType. Index 0 is None, which draws nothing.
        /// </summary>
        private static readonly OverlayItem[] crossHairs = new OverlayItem[]
                                                               {
                                                                   new OverlayItem.None(),
                                                                   new SimpleCentreCrossHair(),
                                                                   new FullCentreCrossHair(),
                                                                   new RatioPointsCrossHair()
                                                               };

        private readonly IHasOverlay overlay;

        private OverlayItem grid;
        private OverlayItem crossHair;

        public OverlayController(IHasOverlay overlay)
        {
            this.overlay = overlay;

            // The stored index is used without a range check. Setting Color here changes the
            // shared static item.
            grid = grids[Settings.Default.OverlayGridType];
            grid.Color = Settings.Default.OverlayGridColor;

            crossHair = crossHairs[Settings.Default.OverlayCrossHairType];
            crossHair.Color = Settings.Default.OverlayCrossHairColor;

            Init();
        }

        private void Init()
        {
            // The callback reads the grid and crossHair fields each time it draws, so later
            // selections take effect without registering again.
            overlay.SetOverlay(new DrawOverlay(DrawOverlay));
        }

        private void DrawOverlay(Graphics graphics, Rectangle bounds)
        {
            // The grid is drawn first, so the crosshair appears on top of it.
            grid.Draw(graphics, bounds);
            crossHair.Draw(graphics, bounds);
        }

        public void SelectGrid()
        {
            OverlayItem selected;
            if (ShowOverlayOptions(grids, grid, out selected, Resources.OverlayController_SetGrid_Title))
            {
                grid = selected;
                // Array.IndexOf finds the selected item's position, which is the value stored in
                // settings. Cancelling the dialog leaves both the field and the settings
                // unchanged.
                Settings.Default.OverlayGridType = Array.IndexOf(grids, grid);
                Settings.Default.OverlayGridColor = grid.Color;
                Settings.Default.Save();
            }
        }

        public void SelectCrossHair()
        {
            OverlayItem selected;
            if (ShowOverlayOptions(crossHairs, crossHair, out selected, Resources.OverlayController_SetCrossHair_Title))
            {
                crossHair = selected;
                Settings.Default.OverlayCrossHairType = Array.IndexOf(crossHairs, crossHair);
                Settings.Default.OverlayCrossHairColor = crossHair.Color;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// The dialog opens with the current item and its colour preselected. On OK, the chosen
        /// item receives the dialog's colour; that item is the shared array instance. The dialog is
        /// disposed on both the OK and cancel paths.
        /// </summary>
        private static bool ShowOverlayOptions(OverlayItem[] items, OverlayItem currentItem, out OverlayItem selectedItem, string title)
        {
            OverlayOptionsForm dialog = new OverlayOptionsForm();

            dialog.SetTitle(title);
            dialog.SetItems(items);
            dialog.SelectedItem = currentItem;
            dialog.SelectedColor = currentItem.Color;
            selectedItem = null;

            if (dialog.ShowDialog() != DialogResult.OK)
            {
                dialog.Dispose();
                return false;
            }
            selectedItem = (OverlayItem) dialog.SelectedItem;
            selectedItem.Color = dialog.SelectedColor;
            dialog.Dispose();
            return true;
        }
    }
}
