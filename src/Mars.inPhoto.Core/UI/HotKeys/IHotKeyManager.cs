namespace Mars.inPhoto.Core.UI.HotKeys
{
    using System;
    using System.Windows.Forms;

    [ServiceMeta(Shared = true)]
    public interface IHotKeyManager : IService
    {
        //станавливает горячую клавишу и связывает ее с обработчиком, реализующим некоторую команду
        void RegisterHotKey(Keys keys, Action<Keys> handler);
        void UnregisterHotKey(Keys keys);
        /// <summary>
        /// Keys packs modifier flags with the key code, so Ctrl+S and S are separate entries.
        /// </summary>
        bool ProcessKey(Keys keyData);
    }
}
