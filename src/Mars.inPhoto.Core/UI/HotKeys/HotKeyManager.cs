/*
 * Maps exact key combinations to handlers. Each combination holds one handler, so registering it
 * again replaces the old one. ProcessKey calls the matching handler with the key and returns true;
 * it returns false when there is no match, leaving the key to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mars.inPhoto.Core.UI.HotKeys
{
    public class HotKeyManager : IHotKeyManager
    {
        private readonly Dictionary<Keys, Action<Keys>> handlers = new Dictionary<Keys, Action<Keys>>();

        public void RegisterHotKey(Keys keys, Action<Keys> handler)
        {
            handlers[keys] = handler;
        }

        public void UnregisterHotKey(Keys keys)
        {
            handlers.Remove(keys);
        }

        public bool ProcessKey(Keys keyData)
        {
            Action<Keys> handler;
            // Matching is exact, modifiers included: Control|S only finds a handler registered for
            // Control|S, not one for S.
            if (!handlers.TryGetValue(keyData, out handler))
            {
                return false;
            }
            handler(keyData);
            return true;
        }
    }
}
