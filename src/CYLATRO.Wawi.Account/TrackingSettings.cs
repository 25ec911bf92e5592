/*
 * Holds the five tracking values that WawiEnvironment.ApplyTrackingSettings builds from global
 * settings, after it fills in defaults for missing or unparsable entries. A fresh instance
 * replaces the old one on each reload. Four of the values have private setters, so they are fixed
 * once constructed.
 */
using System.Runtime.CompilerServices;
using CYLATRO.Wawi.Contracts.Environment;

namespace CYLATRO.Wawi.Account
{
    internal class TrackingSettings: ITrackingSettings
    {
        /// <summary>
        /// Stores the arguments as given, with no range checks. Negative ages or an empty endpoint
        /// are kept unchanged, so any defaults must be applied by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrackingSettings(int updateAmount, int minAgeToUpdateInHours, int maxAgeToUpdateInDays, string trackingEndpoint, bool trackingEnabled)
        {
            this.UpdateAmount = updateAmount;
            this.MinAgeToUpdateInHours = minAgeToUpdateInHours;
            this.MaxAgeToUpdateInDays = maxAgeToUpdateInDays;
            this.TrackingEndpoint = trackingEndpoint;
            this.TrackingEnabled = trackingEnabled;
        }
        
        public int UpdateAmount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public int MinAgeToUpdateInHours
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public int MaxAgeToUpdateInDays
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public string TrackingEndpoint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public bool TrackingEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            // This is the only public setter, so holders of this concrete type can change
            // TrackingEnabled after construction, while the other four values stay fixed.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
    }
}
