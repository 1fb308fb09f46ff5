using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Mars.inPhoto.Core
{
    /// <summary>A camera device driven by an application controller.</summary>
    public interface ICamera
    {
    }

    public interface ICameraInfo
    {
        string ID { get; }
        string Name { get; }
    }

    public interface ICameraList
    {
        ReadOnlyCollection<ICameraInfo> Get();

        /// <summary>A camera was plugged in and can be connected.</summary>
        IObservable<Unit> CameraReady { get; }

        /// <summary>A camera was plugged in: true when the program supports it.</summary>
        IObservable<bool> CameraFound { get; }
    }

    public abstract class CameraInfoBase : ICameraInfo
    {
        public string ID { get; protected set; }
        public string Name { get; protected set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Polls the device list and tells when a camera appears.</summary>
    public abstract class CameraListBase : ICameraList, IDisposable
    {
        private readonly Subject<Unit> cameraReady = new Subject<Unit>();
        private readonly Subject<bool> cameraFound = new Subject<bool>();
        private readonly IDisposable polling;
        /// <summary>
        /// Null until the first poll, which lets that poll record the cameras without reporting
        /// them.
        /// </summary>
        private HashSet<string> known;

        /// <summary>
        /// Polls every two seconds.
        /// </summary>
        protected CameraListBase()
            : this(TimeSpan.FromSeconds(2))
        {
        }

        /// <summary>
        /// The timer fires at once and then every interval on the Rx default scheduler, so Get runs
        /// on a pool thread.
        /// </summary>
        protected CameraListBase(TimeSpan pollInterval)
        {
            // the first look only learns the cameras already there
            polling = Observable.Timer(TimeSpan.Zero, pollInterval).Subscribe(_ => Poll());
        }

        public abstract ReadOnlyCollection<ICameraInfo> Get();

        public IObservable<Unit> CameraReady
        {
            get { return cameraReady; }
        }

        public IObservable<bool> CameraFound
        {
            get { return cameraFound; }
        }

        private void Poll()
        {
            var current = new HashSet<string>(Get().Select(c => c.ID));
            // Only new IDs count: known {A} with current {A, B} reports, but a removed camera
            // reports nothing.
            var added = known != null && current.Except(known).Any();
            known = current;
            if (added)
            {
                // Always true here.
                cameraFound.OnNext(true);
                cameraReady.OnNext(Unit.Default);
            }
        }

        public void Dispose()
        {
            polling.Dispose();
        }
    }
}
