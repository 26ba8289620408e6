/*
 * Generic base for WPF weak event managers. Each subclass hooks one event of TEventSource.
 * Listeners registered through the static methods are held weakly, and each TManager type gets one
 * lazily created instance. WeakEventManager calls StartListening on a source's first listener and
 * StopListening once it has none.
 */
using System;
using System.Windows;

namespace DYMO.Controls.Windows.WeakReferences
{
    public class WeakEventManagerBase<TManager, TEventSource> : WeakEventManager
        where TManager : WeakEventManagerBase<TManager, TEventSource>, new()
        where TEventSource : class
    {
        #region WeakEventManager Singleton

        protected static TManager CurrentManager
        {
            get
            {
                Type managerType = typeof(TManager);
                // On the first call nothing is registered yet. The new() constraint lets the base
                // create the manager and register it, and later calls reuse it.
                TManager currentManager = (TManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (currentManager == null)
                {
                    currentManager = new TManager();
                    SetCurrentManager(managerType, currentManager);
                }

                return currentManager;
            }
        }

        #endregion


        #region Add/Remove Listeners

        public static void AddListener(TEventSource source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(TEventSource source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        #endregion


        #region Implementation of Abstract Methods

        /// <summary>
        /// These overrides are sealed so subclasses implement only the typed overloads. The cast
        /// throws if a source of another type arrives.
        /// </summary>
        protected sealed override void StartListening(object source)
        {
            StartListening((TEventSource)source);
        }

        protected sealed override void StopListening(object source)
        {
            StopListening((TEventSource)source);
        }

        #endregion


        #region Virtual Methods

        /// <summary>
        /// A subclass that leaves either method un-overridden throws on its first subscription.
        /// </summary>
        protected virtual void StartListening(TEventSource source)
        {
            throw new NotImplementedException("Must implement");
        }

        protected virtual void StopListening(TEventSource source)
        {
            throw new NotImplementedException("Must implement");
        }

        #endregion
    }
}
