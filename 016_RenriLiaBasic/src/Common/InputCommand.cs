/*
 * Base for nodes that react to incoming data: InputContainsString decodes a received byte payload
 * as ASCII and, when it contains the InputContains filter, sets CommandReceived to true. It
 * implements IStateNode with an OnCommandSent that does nothing with the reported state.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Text;

namespace RenriLia.Basic.Common
{
    [Serializable]
    public abstract class InputCommand : NodeBase, IStateNode
    {
        private bool _commandReceived;
        [NodeValue(DisplayName = "Command Received", Description = "Set to true if a message is received.")]
        public bool CommandReceived
        {
            get
            {
                return _commandReceived;
            }
            set
            {
                _commandReceived = value;
                OnPropertyChanged(nameof(CommandReceived));
            }
        }

        private string _inputContains;
        [NodeSetting(DisplayName = "Input Contains",
            Description = "This string will be used when filtering the received data. Only data which equals the Input Contains setting will be shown in Data Received value.", Category = "\tReceive")]
        public string InputContains
        {
            get
            {
                return _inputContains;
            }
            set
            {
                _inputContains = value;
                OnPropertyChanged(nameof(InputContains));
            }
        }

        /// <summary>
        /// payload must be a byte[]; an empty filter accepts every payload. A match sets
        /// CommandReceived true but a miss leaves it unchanged, so it is never reset here.
        /// </summary>
        public bool InputContainsString(object payload)
        {
            bool contains = Encoding.ASCII.GetString((byte[])payload).Contains(InputContains);
            if (contains || InputContains == "")
            {
                CommandReceived = true;
                return true;
            }
            return false;
        }

        public void OnCommandSent(object state)
        {
        }
    }
}
