/*
 * Rejects a hot key that any menu item, at any depth, already uses as its shortcut. On a clash it
 * shows an error through the messaging service and returns false.
 */
namespace Mars.inPhoto.Core.UI.HotKeys
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Mars.Common.Controls;
    using Mars.inPhoto.Core.Properties;
    using Mars.inPhoto.Core.Services;

    public class HotKeyValidator : IHotKeyValidator, IService
    {
        private readonly IMessagingService messaging;
        private readonly IEnumerable<Keys> hotKeys;

        public HotKeyValidator(List<MenuItemAdapter> menuItems, IMessagingService messaging)
        {
            this.messaging = messaging;
            // The LINQ query runs lazily, so every Validate call walks the menu tree again and
            // sees each item's shortcut as it is at that moment.
            hotKeys = CollectHotKeys(menuItems);
        }

        public bool Validate(HotKey hotKey)
        {
            if (hotKeys.Contains((Keys)hotKey))
            {
                var message = string.Format(Resources.HotKeyValidator_HotKeyAlreadyUsed, hotKey);
                messaging.Error(message);
                return false;
            }

            return true;
        }

        private static IEnumerable<Keys> CollectHotKeys(List<MenuItemAdapter> adapters)
        {
            // Collects top-level shortcuts followed by those of all nested items, found by
            // recursion. It then drops Keys.None so that items without a shortcut never match.
            return adapters
                .Select(menuItemAdapter => menuItemAdapter.ShortcutKeys)
                .Concat(adapters.SelectMany(x => CollectHotKeys(x.Items)))
                .Where(x => x != Keys.None);
        }
    }
}
