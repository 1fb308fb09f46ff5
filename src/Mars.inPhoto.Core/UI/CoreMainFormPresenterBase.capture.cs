/*
 * Routes capture requests to one of three destinations: TWAIN, file or clipboard. Every command
 * goes through Capture, which checks the capture gate, remembers the kind and passes the
 * destination registered for that kind to the subclass's CaptureImage. A MarsException from that
 * call is logged and shown to the user. The subclass calls OnCaptureCompleted when a capture ends,
 * and that method decides whether the window closes. The TWAIN server is started during setup, and
 * its Waiting and SourceLost streams refresh the UI and report errors on the UI thread.
 */
using System;
using System.Reactive.Linq;
using Autofac.Features.Indexed;
using Mars.Common.Exceptions;
using Mars.Common.Logging;
using Mars.inPhoto.Core.Processing;
using Mars.inPhoto.Core.Properties;
using Mars.inPhoto.Core.Twain;

namespace Mars.inPhoto.Core.UI
{
    public abstract partial class CoreMainFormPresenterBase
    {
        /// <summary>
        /// Kind of the most recent capture request; OnCaptureCompleted reads it to decide whether
        /// the session ends.
        /// </summary>
        private CaptureDestinationKind captureKind;

        public IIndex<CaptureDestinationKind, ICaptureDestination> CaptureDestinations { get; set; }
        public ITwainServer TwainServer { get; set; }

        /// <summary>A TWAIN source is connected and waits for an image.</summary>
        protected bool IsTwainMode
        {
            get { return TwainServer.IsWaiting; }
        }

        public void CaptureToTwain()
        {
            if (IsTwainMode)
            {
                // A TWAIN capture is ignored unless a source is waiting.
                Capture(CaptureDestinationKind.Twain);
            }
        }

        public void CaptureToFile()
        {
            Capture(CaptureDestinationKind.File);
        }

        public void CaptureToClipboard()
        {
            Capture(CaptureDestinationKind.Clipboard);
        }

        /// <summary>
        /// Falls back to a file capture whenever no TWAIN source waits.
        /// </summary>
        protected void CaptureInCurrentMode()
        {
            if (IsTwainMode)
            {
                CaptureToTwain();
            }
            else
            {
                CaptureToFile();
            }
        }

        /// <summary>One capture at a time: the timer's countdown and the processing window let the user ask for another.</summary>
        private void Capture(CaptureDestinationKind kind)
        {
            // isCapturingLatest mirrors the isCapturing subject, so a request arriving while a
            // capture runs is dropped, not queued.
            if (IsCaptureEnabled && !isCapturingLatest)
            {
                captureKind = kind;
                try
                {
                    // CaptureDestinations is an Autofac keyed index; the kind selects the
                    // registered ICaptureDestination.
                    CaptureImage(CaptureDestinations[kind]);
                }
                catch (MarsException e)
                {
                    // Only MarsException is caught here; other exceptions propagate to the caller.
                    Log.ErrorFormat("Capture aborted: {0}", e.Message);
                    MessagingService.Error(e.Message);
                }
            }
        }

        protected void OnCaptureCompleted(CaptureResult result)
        {
            OnCaptureAfter();
            // A manual file capture with CloseOnCapture on keeps the window open; a successful
            // TWAIN or auto-capture closes it. CloseApp closes in every case.
            var sessionEnds = isAutoCaptureMode || captureKind == CaptureDestinationKind.Twain;
            if (result == CaptureResult.CloseApp || (result.IsSuccessful() && sessionEnds && Settings.Default.CloseOnCapture))
            {
                CloseMainForm();
            }
        }

        /// <summary>"To TWAIN" is offered while a TWAIN source waits; a source that goes away is reported.</summary>
        private void ListenForTwainSources()
        {
            // ObserveOn moves notifications to the form's thread. Both subscriptions are made
            // before Start, so early notifications are not missed.
            TwainServer.Waiting.ObserveOn(UIScheduler).Subscribe(_ => UpdateInterface(!isCapturingLatest));
            TwainServer.SourceLost.ObserveOn(UIScheduler).Subscribe(_ => MessagingService.Error(Resources.UnexpectedTwainEnd));
            TwainServer.Start();
            // The server is stopped only once the form has closed.
            mainForm.FormClosed += (s, e) => TwainServer.Stop();
        }
    }
}
