namespace Mars.inPhoto.Core.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Mars.Common.FormState;

    /// <summary>
    /// Members match System.Windows.Forms.Form signatures, so a Form subclass implements them as
    /// is; renaming one breaks that.
    /// </summary>
    public interface IMainForm : ISaveableForm
    {
        // View Interface
        bool Visible { get; }
        IntPtr Handle { get; }
        /// <summary>
        /// Reading Handle creates the window handle if absent, so check IsHandleCreated first where
        /// that must not happen.
        /// </summary>
        bool IsHandleCreated { get; }
        Icon Icon { get; set; }
        string Text { get; set; }
        Control ActiveControl { get; set; }
        bool UseWaitCursor { get; set; }

        event EventHandler Load;
        event EventHandler Shown;
        event FormClosingEventHandler FormClosing;
        event FormClosedEventHandler FormClosed;
        event EventHandler VisibleChanged;

        event EventHandler SizeChanged;
        //
        // Summary:
        //     Occurs when the form is about to be resized.
        event EventHandler ResizeBegin;
        event EventHandler Resize;
        //
        // Summary:
        //     Occurs when the form is finished resizing.
        event EventHandler ResizeEnd;

        void Show();
        void Hide();
        void Close();

        // View Controls
        MenuStrip MainMenu { get; }
        NotifyIcon TrayIcon { get; }
        ContextMenuStrip TrayMenu { get; }
        Panel MainPanel { get; }
        Panel RightPanel { get; }
        Panel MiddlePanel { get; }
        Panel BottomPanel { get; }

        // Synchronization methods
        void UpdateStatus(string status);

        void SetCompactMode(bool compactModeOn);
        void ResetWaitCursor();
        void SetLocked(bool locked); // Фотограф не может что-то делать, если неактивен
    }
}
