/*
 * Reuses all properties, commands and parsing of LevelControlCluster unchanged, but registers them
 * under the PulseWidthModulation cluster ID and name; the parameterless constructor relies on the
 * base's parameterless one.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.General
{
    [Serializable]
    public class PulseWidthModulationCluster : LevelControlCluster
    {
        public PulseWidthModulationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.PulseWidthModulation, "Pulse Width Modulation", attributeValueObjects)
        {
        }

        public PulseWidthModulationCluster() { }
    }
}
