/*
 * Event argument types for a new frame, the start of playback, and its end with any exception.
 */
using System;
using System.Drawing;

using Mars.Common.Tools;

namespace Mars.inPhoto.Core {

	public class NewFrameEventArgs : EventArgs {
		public Bitmap Frame { get; set; }
	}

	public class PlayingStartedEventArgs : EventArgs { }

	public class PlayingFinishedEventArgs : EventArgs {
		public Exception Error { get; set; }
	}
}
