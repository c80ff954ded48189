/*
 * Exposes a device as a Google Smart Home Scene. An ActivateScene command runs one of two
 * configured function references: the activation one, or the deactivation one when the request
 * asks to deactivate. The scene keeps no state. It therefore reports none and tells the platform
 * not to expect state reports. IsSet requires only the activation reference.
 */
using BOSCommon.References;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;

namespace SollaRex.Common.Traits
{
    [Serializable]
    public class SceneTrait : TraitBase
    {
        private FunctionReference _sceneActivationReference;
        private bool _sceneReversible;
        private FunctionReference _sceneDeactivationReference;

        /// <summary>
        /// Starts with empty references and not reversible, so IsSet reports false until an
        /// activation reference is configured.
        /// </summary>
        public SceneTrait() : base()
        {
            SceneActivationReference = new();
            SceneReversible = false;
            SceneDeactivationReference = new();
        }

        public SceneTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        [SettingInfo(DisplayName = "Scene Activation", Description = "Scene activation.")]
        public FunctionReference SceneActivationReference
        {
            get => _sceneActivationReference;
            set
            {
                _sceneActivationReference = value;
                OnPropertyChanged(nameof(SceneActivationReference));
            }
        }

        [SettingInfo(DisplayName = "Scene Reversible", Description = "Boolean, indicating that this scene may be reversed.")]
        public bool SceneReversible
        {
            get => _sceneReversible;
            set
            {
                _sceneReversible = value;
                OnPropertyChanged(nameof(SceneReversible));
            }
        }

        /// <summary>
        /// The filter ties this setting to SceneReversible being true.
        /// </summary>
        [SettingInfo(DisplayName = "Scene Deactivation", Description = "Scene deactivation.", FilterPropertyName = nameof(SceneReversible), FilterPropertyValue = true)]
        public FunctionReference SceneDeactivationReference
        {
            get => _sceneDeactivationReference;
            set
            {
                _sceneDeactivationReference = value;
                OnPropertyChanged(nameof(SceneDeactivationReference));
            }
        }

        public override void GetAttributes(GoogleDevice device)
        {
            if (!IsSet())
                return;

            device.Traits.Add("action.devices.traits.Scene");
            // sceneReversible is declared only when a deactivation reference exists, and it
            // carries the flag's current value, which may be false.
            if (!SceneDeactivationReference.Empty)
                device.Attributes.Add("sceneReversible", SceneReversible);

            // Scenes report no states, so the device is marked as not reporting state.
            device.WillReportState = false;
        }

        public override void GetStates(JObject jStates)
        {
            //no states, so don't report any
        }

        public override bool IsSet()
        {
            if (SceneActivationReference.Empty)
                return false;

            return true;
        }


        protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
        {
            if (command.Command == "action.devices.commands.ActivateScene")
            {
                // A request with no "deactivate" parameter is treated as an activation, because the
                // indexer then yields null.
                if (command.Params["deactivate"]?.ToObject<bool>() == true)
                {
                    // A deactivate request depends only on the deactivation reference being
                    // configured, not on the SceneReversible flag. Without that reference the
                    // command is an ERROR.
                    if (SceneDeactivationReference.Empty)
                        return ExecuteStateEnum.ERROR;

                    SceneDeactivationReference.ExecuteFunctionNewThread();
                }
                else
                    SceneActivationReference.ExecuteFunctionNewThread();
            }

            // Any command other than ActivateScene also falls through to SUCCESS without running
            // anything.
            return ExecuteStateEnum.SUCCESS;
        }

        protected override List<string> SupportedCommands => ["action.devices.commands.ActivateScene"];
    }
}
