/*
 * Tracks the disable effects currently requested and reduces them to one effect value that
 * listeners can watch. Each Disable call adds its effect to a static list and recomputes the
 * value, and the returned disposable removes that entry and recomputes again. Because the list,
 * the info object and the event are static, every instance of the service reads and changes the
 * same state.
 */
using System;
using System.Collections.Generic;
using Norlebex.Chinook.UiFramework.Common;
using Norlebex.General.Core;

namespace Norlebex.Chinook.UserInterface.Foundation
{
    /// <summary>
    /// Keeps the effects requested by open dialogs. Info shows DimOut while any DimOut request is
    /// held and NoDim otherwise. The state is shared by all instances of the service.
    /// </summary>
    public class DisableEffectService : IDisableEffectService
    {
        /// <summary>
        /// A list rather than a set, so two holders of DimOut count separately, and disposing one
        /// leaves DimOut in effect until the other is disposed too.
        /// </summary>
        private static readonly List<DisableEffectType> ActiveEffects = new List<DisableEffectType>();
        private static readonly DisableEffectInfo SharedInfo = new DisableEffectInfo();
        private static event EventHandler SharedInfoUpdated;

        public IDisposable Disable(DisableEffectType disableEffectType)
        {
            ActiveEffects.Add(disableEffectType);
            Update();
            return new DelegateDisposable(() =>
            {
                ActiveEffects.Remove(disableEffectType);
                Update();
            });
        }

        public IDisableEffectInfo Info
        {
            get { return SharedInfo; }
        }

        public event EventHandler InfoUpdated
        {
            add { SharedInfoUpdated += value; }
            remove { SharedInfoUpdated -= value; }
        }

        private void Update()
        {
            SharedInfo.DisableEffect = ActiveEffects.Contains(DisableEffectType.DimOut) ? DisableEffectType.DimOut : DisableEffectType.NoDim;
            SharedInfoUpdated.Notify(this, EventArgs.Empty);
        }

        private class DisableEffectInfo : ValidatableBase, IDisableEffectInfo
        {
            private DisableEffectType _disableEffect;

            public DisableEffectInfo()
            {
                UpdateIsValid(true);
            }

            public DisableEffectType DisableEffect
            {
                get { return _disableEffect; }
                set { ChangeAndNotify(ref _disableEffect, value); }
            }
        }
    }
}
