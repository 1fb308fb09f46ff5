/*
 * Declares this module's settings to the profile system and passes profile notifications on to
 * static events. The constructor sorts Settings property names into four groups and registers each
 * group with AddConfigSettings under its own SettingsType. The four callback properties return
 * lambdas that raise the matching static event with this instance as sender, so subscribers hear
 * notifications from any instance. Each event's backing field starts as a no-op lambda and changes
 * only through compare-exchange loops in the add and remove accessors. This keeps subscription
 * lock-free and lets the callbacks invoke the field without a null check.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Mars.Common.Profiles;
using Mars.Common.Tools;
using ImageProcessorModule.Properties;

namespace ImageProcessorModule
{
    public class IMPModuleAppSettings : ModuleAppSettings
    {
        #region Constants

        /// <summary>
        /// Module key returned by ModuleId; the same literal also appears in the base call of
        /// IPMSettingsProvider.
        /// </summary>
        public const string IMPModuleId = "ImageProcessorModule";

        /// <summary>
        /// Private backing delegates for the four public events. Outside code cannot get hold of
        /// these initial no-op lambdas, so removing subscribers never leaves a field null.
        /// </summary>
        private static EventHandler<Mars.Common.Tools.EventArgs<string>> ProfileChangedEvent = (s, e) => { };
        private static EventHandler<Mars.Common.Tools.EventArgs<string>> ProfileUpdatedEvent = (s, e) => { };
        private static EventHandler ProfileSavingEvent = (s, e) => { };
        private static EventHandler LatestProfileModifiedEvent = (s, e) => { };

        #endregion

        #region Static methods

        public static event EventHandler<Mars.Common.Tools.EventArgs<string>> ProfileChanged
        {
            // Lock-free add: combine onto a snapshot and publish it only if the field still holds
            // that snapshot. CompareExchange returns what it found there. If another thread
            // swapped in H+X after this one read H, the call returns H+X rather than H, so the
            // loop rebuilds on H+X and X is kept.
            add
            {
                EventHandler<Mars.Common.Tools.EventArgs<string>> handler = ProfileChangedEvent;
                EventHandler<Mars.Common.Tools.EventArgs<string>> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<Mars.Common.Tools.EventArgs<string>> newHandler = (EventHandler<Mars.Common.Tools.EventArgs<string>>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ProfileChangedEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
            // Same retry loop with Delegate.Remove, which drops only the last occurrence of value.
            // A handler subscribed twice needs two removals, and removing one that was never added
            // leaves the list unchanged.
            remove
            {
                EventHandler<Mars.Common.Tools.EventArgs<string>> handler = ProfileChangedEvent;
                EventHandler<Mars.Common.Tools.EventArgs<string>> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<Mars.Common.Tools.EventArgs<string>> newHandler = (EventHandler<Mars.Common.Tools.EventArgs<string>>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ProfileChangedEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Raised by ProfileUpdatedCallback with the profile name in Data; its accessors repeat the
        /// ProfileChanged retry loop on ProfileUpdatedEvent.
        /// </summary>
        public static event EventHandler<Mars.Common.Tools.EventArgs<string>> ProfileUpdated
        {
            add
            {
                EventHandler<Mars.Common.Tools.EventArgs<string>> handler = ProfileUpdatedEvent;
                EventHandler<Mars.Common.Tools.EventArgs<string>> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<Mars.Common.Tools.EventArgs<string>> newHandler = (EventHandler<Mars.Common.Tools.EventArgs<string>>)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ProfileUpdatedEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler<Mars.Common.Tools.EventArgs<string>> handler = ProfileUpdatedEvent;
                EventHandler<Mars.Common.Tools.EventArgs<string>> assumed;

                do
                {
                    assumed = handler;
                    EventHandler<Mars.Common.Tools.EventArgs<string>> newHandler = (EventHandler<Mars.Common.Tools.EventArgs<string>>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ProfileUpdatedEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Raised by ProfileSavingCallback with EventArgs.Empty; the accessors use the same retry
        /// loop.
        /// </summary>
        public static event EventHandler ProfileSaving
        {
            add
            {
                EventHandler handler = ProfileSavingEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ProfileSavingEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler handler = ProfileSavingEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref ProfileSavingEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Raised by LatestProfileModifiedCallback with EventArgs.Empty; the accessors use the same
        /// retry loop.
        /// </summary>
        public static event EventHandler LatestProfileModified
        {
            add
            {
                EventHandler handler = LatestProfileModifiedEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref LatestProfileModifiedEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                EventHandler handler = LatestProfileModifiedEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref LatestProfileModifiedEvent, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }
        #endregion

        /// <summary>
        /// Each chain collects the names of the listed Settings properties through GetNames and
        /// hands them to AddConfigSettings with a category. A property added to Settings but left
        /// out of every chain is not registered by this constructor.
        /// </summary>
        public IMPModuleAppSettings()
        {
            var configSettings = PropertiesFor<global::ImageProcessorModule.Properties.Settings>().Property(_ => _.ApplyCropSettings)
                                        .Property(_ => _.WidthRatio)
                                        .Property(_ => _.HeightRatio)
                                        .Property(_ => _.ZoomV2)
                                        .Property(_ => _.VerticalOffsetV2)
                                        .Property(_ => _.HorizontalOffsetV2)
                                        .Property(_ => _.FrameEffect)
                                        .Property(_ => _.RoundedCornerRad)
                                        .Property(_ => _.RoundedCornerBackground)
                                        .Property(_ => _.ShowFaceRectangle)
                                        .Property(_ => _.ShowFaceCenter)
                                        .Property(_ => _.ConvertToGrayscale)
                                        .GetNames();

            AddConfigSettings(configSettings, SettingsType.ProfilesInfo); 

            var imageProcessingSettings = PropertiesFor<global::ImageProcessorModule.Properties.Settings>().Property(_ => _.Brightness)
                                        .Property(_ => _.Contrast)
                                        .Property(_ => _.Gamma)
                                        .Property(_ => _.Sharpness)
                                        .GetNames();

            AddConfigSettings(imageProcessingSettings, SettingsType.ProcessingWindow);

            // ProcessingWindowLocation is also read and written by ImageProcessorFormSettings as
            // the saved window position.
            var validationInfoSettings = PropertiesFor<global::ImageProcessorModule.Properties.Settings>().Property(_ => _.ProcessingWindowLocation)
                                        .Property(_ => _.ImageProcessingType)
                                        .GetNames();

            AddConfigSettings(validationInfoSettings, SettingsType.ValidationInfo);

            var exportSettings = PropertiesFor<global::ImageProcessorModule.Properties.Settings>().Property(_ => _.ResizingEnabled)
                                        .Property(_ => _.ResultSize)
                                        .Property(_ => _.EnlargeEnabled)
                                        .GetNames();

            AddConfigSettings(exportSettings, SettingsType.ResizingExports);
        }

        public override string ModuleId
        {
            get { return IMPModuleId; }
        }

        /// <summary>
        /// Returns the shared Settings.Default, which the designer wraps with
        /// ApplicationSettingsBase.Synchronized, so every instance works on one settings object.
        /// </summary>
        public override ApplicationSettingsBase ModuleSettings
        {
            get { return Settings.Default; }
        }

        public override Action<string> ProfileChangedCallback
        {
            // Each get builds a new lambda capturing this. Calling it wraps the profile name in
            // EventArgs<string>.Data and invokes the subscribers synchronously in order, so a
            // handler that throws stops the rest and the exception reaches the caller.
            get { return (name) => ProfileChangedEvent(this, new Mars.Common.Tools.EventArgs<string>() { Data = name }); }
        }

        public override Action<string> ProfileUpdatedCallback
        {
            get { return (name) => ProfileUpdatedEvent(this, new Mars.Common.Tools.EventArgs<string>() { Data = name }); }
        }

        public override Action ProfileSavingCallback
        {
            get { return () => ProfileSavingEvent(this, EventArgs.Empty); }
        }

        public override Action LatestProfileModifiedCallback
        {
            get { return () => LatestProfileModifiedEvent(this, EventArgs.Empty); }
        }
    }
}
