/*
 * Base for a device trait whose parent must be a Device. ExecuteCommand is the shared path for one
 * command: it rejects unset traits and unsupported commands, runs the challenge check configured
 * by TwoFactorAuth and PIN, then calls the subclass's FulfillCommand. On SUCCESS it fills the
 * response states, and it corrects the parent's online flag when the outcome contradicts it.
 * Subclasses supply IsSet, GetAttributes, GetStates, FulfillCommand and SupportedCommands, and use
 * AddState and PropertyChanged as helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Helpers;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common
{
    [Serializable]
    public abstract class TraitBase : HostObject
    {
        #region Constructors

        protected TraitBase() : base()
        {
        }

        protected TraitBase(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// None skips every challenge check in ExecuteCommand. For the other values, the enum
        /// description becomes the requested challenge type.
        /// </summary>
        [SettingInfo(
            DisplayName = "Authentication",
            Category = "Two-factor authentication")]
        public SollaRex.Common.Enums.TwoFactorAuthEnum TwoFactorAuth
        {
            get => mTwoFactorAuth;
            set { mTwoFactorAuth = value; OnPropertyChanged(nameof(TwoFactorAuth)); }
        }
        private SollaRex.Common.Enums.TwoFactorAuthEnum mTwoFactorAuth;


        /// <summary>
        /// Compared with string.Equals, so the match is exact: " 1234" does not match "1234". If
        /// this is empty, any PIN attempt fails with challengeFailedNotSetup.
        /// </summary>
        [SettingInfo(
            DisplayName = "PIN (4 to 6 numbers)",
            Category = "Two-factor authentication",
            FilterPropertyValue = SollaRex.Common.Enums.TwoFactorAuthEnum.PinNeeded,
            FilterPropertyName = nameof(TwoFactorAuth))]
        public string PIN 
        {
            get => mPIN;
            set { mPIN = value; OnPropertyChanged(nameof(PIN)); }
        }
        private string mPIN;

        /// <summary>
        /// A hard cast of Parent, so reading Device throws for a trait placed under another node
        /// type.
        /// </summary>
        protected Device Device => (Device)Parent;

        #endregion

        #region Methods - Public

        public abstract void GetAttributes(GoogleDevice device);
        public abstract void GetStates(JObject jStates);
        public abstract bool IsSet();


        /// <summary>
        /// Executes trait command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <param name="response">Response to google with device state.</param>
        /// <returns>Returns SUCCESS, PENDING, ERROR, OFFLINE.</returns>
        public ExecuteStateEnum ExecuteCommand(RequestExecution command, ResponseExecuteCommand response)
        {
            // The order is fixed: an unset trait gives ERROR, and an unsupported command gives
            // WrongTrait. Only then is the challenge evaluated, so a command this trait does not
            // handle never triggers its PIN request.
            if (!IsSet())
            {
                return ExecuteStateEnum.ERROR;
            }

            if (!SupportedCommands.Contains(command.Command))
            {
                return ExecuteStateEnum.WrongTrait;
            }

            if (TwoFactorAuth != TwoFactorAuthEnum.None)
            {
                if (command.Challenge == null)
                {
                    response.ErrorCode = "challengeNeeded";
                    response.AuthRequired(EnumHelper.GetEnumDescription(TwoFactorAuth));
                    return ExecuteStateEnum.ERROR;
                }

                // A supplied PIN is checked in any mode other than None. With PIN 1234, a
                // challenge PIN of 1234 passes on to FulfillCommand, while 12 yields
                // challengeNeeded with type challengeFailedPinNeeded.
                if (!string.IsNullOrEmpty(command.Challenge.PIN))
                {
                    if (string.IsNullOrEmpty(PIN))
                    {
                        response.ErrorCode = "challengeFailedNotSetup";
                        return ExecuteStateEnum.ERROR;
                    }

                    if (!string.Equals(command.Challenge.PIN, PIN))
                    {
                        response.ErrorCode = "challengeNeeded";
                        response.AuthRequired("challengeFailedPinNeeded");
                        return ExecuteStateEnum.ERROR;
                    }
                }
                else
                {
                    // Without a PIN, PinNeeded mode asks again. Any other mode needs an Ack: a
                    // missing Ack gives challengeFailedNotSetup, false gives userCancelled, and
                    // true passes.
                    if (TwoFactorAuth == TwoFactorAuthEnum.PinNeeded)
                    {
                        response.ErrorCode = "challengeNeeded";
                        response.AuthRequired(EnumHelper.GetEnumDescription(TwoFactorAuth));
                        return ExecuteStateEnum.ERROR;
                    }

                    if (!command.Challenge.Ack.HasValue)
                    {
                        response.ErrorCode = "challengeFailedNotSetup";
                        return ExecuteStateEnum.ERROR;
                    }

                    if (!command.Challenge.Ack.Value)
                    {
                        response.ErrorCode = "userCancelled";
                        return ExecuteStateEnum.ERROR;
                    }
                }
            }

            // GetStates runs only on SUCCESS, so other outcomes leave whatever FulfillCommand
            // wrote into response.States.
            ExecuteStateEnum state = FulfillCommand(command, response.States);
            if(state == ExecuteStateEnum.SUCCESS)
            {
                GetStates(response.States);
            }

            // Only a contradiction changes the flag: SUCCESS on an offline device marks it online,
            // and OFFLINE on an online one marks it offline. ERROR and PENDING leave it unchanged.
            if ((state == ExecuteStateEnum.SUCCESS && !Device.DeviceOnline) ||
                (state == ExecuteStateEnum.OFFLINE && Device.DeviceOnline))
            {
                Device.DeviceOnline = state == ExecuteStateEnum.SUCCESS;
                Device.OnValueChanged();
            }
            return state;
        }


        public override string ToString()
        {
            if (IsSet())
            {
                return "[Set]";
            }
            else
            {
                return "[Empty]";
            }
        }

        #endregion

        #region Methods - Protected

        /// <summary>
        /// Adds or replaces a state property.
        /// </summary>
        /// <param name="existingStates">Device states.</param>
        protected void AddState(JObject existingStates, string propertyName, JToken propertyValue)
        {
            if (existingStates == null)
                existingStates = new JObject();

            // Replaces the value when the key exists and adds it otherwise, so a subclass can set
            // the same property repeatedly.
            if (existingStates.ContainsKey(propertyName))
            {
                existingStates[propertyName] = propertyValue;
            }
            else
            {
                existingStates.Add(propertyName, propertyValue);
            }                
        }


        /// <summary>
        /// Uses none of its arguments. Any call marks the parent Device online and raises its
        /// change notification.
        /// </summary>
        protected void PropertyChanged(string deviceName, string propertyName, object value)
        {
            Device.DeviceOnline = true;
            Device.OnValueChanged();
        }


        /// <summary>
        /// Executes command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <param name="jStates">Out data.</param>
        /// <returns>Returns SUCCESS, PENDING, ERROR, OFFLINE.</returns>
        protected abstract ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates);
        /// <summary>
        /// Matched with List.Contains in ExecuteCommand, so command names must match exactly.
        /// </summary>
        protected abstract List<string> SupportedCommands { get; }
        #endregion
    }
}
