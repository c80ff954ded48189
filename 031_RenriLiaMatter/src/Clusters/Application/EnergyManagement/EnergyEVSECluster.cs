/*
 * Declares the private ids and feature flags that the other parts of EnergyEVSECluster cast to
 * uint for HasAttribute, WriteAttribute and HasCommand. SupportedFeatures turns the base
 * FeatureMap into these flags.
 */
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Clusters.Common;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement
{
    public partial class EnergyEVSECluster : ClusterBase
    {
        /// <summary>
        /// Implicit numbering gives State through RandomizationDelayWindow the values 0 to 10; each
        /// explicit value restarts the count, so NextChargeTargetTime is 36 and VehicleID is 50.
        /// </summary>
        private enum AttributeId
        {
            State,
            SupplyState,
            FaultState,
            ChargingEnabledUntil,
            DischargingEnabledUntil,
            CircuitCapacity,
            MinimumChargeCurrent,
            MaximumChargeCurrent,
            MaximumDischargeCurrent,
            UserMaximumChargeCurrent,
            RandomizationDelayWindow,
            NextChargeStartTime = 35,
            NextChargeTargetTime,
            NextChargeRequiredEnergy,
            NextChargeTargetSoC,
            ApproximateEVEfficiency,
            StateOfCharge = 48,
            BatteryCapacity,
            VehicleID,
            SessionID = 64,
            SessionDuration,
            SessionEnergyCharged,
            SessionEnergyDischarged
        }

        private enum CommandId
        {
            StartDiagnostics = 4
        }

        /// <summary>
        /// Numbered 0 to 5 in declaration order.
        /// </summary>
        private enum EventId
        {
            EVConnected,
            EVNotDetected,
            EnergyTransferStarted,
            EnergyTransferStopped,
            Fault,
            RFID
        }

        /// <summary>
        /// One bit per feature; the Supports properties test these with HasFlag, and the
        /// Description texts label each flag.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Charging Preferences")]
            PREF = 1 << 0,
            [Description("SoC Reporting")]
            SOC  = 1 << 1,
            [Description("Plug and Charge")]
            PNC = 1 << 2,
            [Description("RFID")]
            RFID = 1 << 3,
            [Description("V2X")]
            V2X = 1 << 4
        }

        private enum RespondableCommand
        {
            GetTargets
        }

        /// <summary>
        /// A plain cast keeps every bit of FeatureMap: 17 (bits 0 and 4) reads as PREF | V2X, so
        /// SupportsChargingPreferences and SupportsV2X are both true.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;
    }
}
