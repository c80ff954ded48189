/*
 * Base for command-class values that can be written to a device. SetValue sends a Set packet
 * carrying the new value, or in demo mode acknowledges it at once. SetValueAck then stores the
 * value through UpdateValue. When either request flag is on, it skips that step and schedules a
 * re-read after three seconds. The delay timer is created in OnInit and released in OnStopAsync,
 * so setting and acknowledging must happen between those two calls.
 */
namespace RenriLia.Zwave.Common
{
    using System;
    using System.Runtime.Serialization;
    using System.Timers;
    using BOSCommon.Node.Attributes;

    [Serializable]
    public abstract class CommandClassValueSet : CommandClassValue
    {
        #region Public Properties

        [NodeSetting(DisplayName = "Request Status After Set", Category = "Status", Description = "Request this value after set.")]
        public bool RequestStatusAfterSet
        {
            get
            {
                return mRequestStatusAfterSet;
            }
            set
            {
                mRequestStatusAfterSet = value;
                OnPropertyChanged("RequestStatusAfterSet");
            }
        }

        [NodeSetting(DisplayName = "Request Node Status After Set", Category = "Status", Description = "Request all node values value after set.")]
        public bool RequestNodeStatusAfterSet
        {
            get
            {
                return mRequestNodeStatusAfterSet;
            }
            set
            {
                mRequestNodeStatusAfterSet = value;
                OnPropertyChanged("RequestNodeStatusAfterSet");
            }
        }

        #endregion Public Properties

        #region Private Fields

        private Timer mRequestDelayTimer = null;
        private bool mRequestStatusAfterSet = false;
        private bool mRequestNodeStatusAfterSet = false;

        #endregion Private Fields

        #region Protected Constructor

        protected CommandClassValueSet()
            : base()
        {
        }

        protected CommandClassValueSet(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #endregion Protected Constructor

        #region Protected Methods

        protected override void OnInit()
        {
            base.OnInit();
            // One-shot timer of 3000 ms; it fires once per Start.
            mRequestDelayTimer = new Timer(3000)
            {
                AutoReset = false
            };
            mRequestDelayTimer.Elapsed += OnRequestDelayTimer;
        }

        protected override async System.Threading.Tasks.Task OnStopAsync()
        {
            await base.OnStopAsync();
            if (mRequestDelayTimer != null)
            {
                mRequestDelayTimer.Elapsed -= OnRequestDelayTimer;
                mRequestDelayTimer.Stop();
                mRequestDelayTimer.Dispose();
                mRequestDelayTimer = null;
            }
        }

        #endregion Protected Methods

        #region Public Methods

        public void SetValue(Enum commandType, byte[] bytes, object value)
        {
            if (Node.DemoMode)
            {
                // Demo mode sends nothing and treats the value as acknowledged immediately.
                SetValueAck(value);
            }
            else
            {
                var packet = new ZwaveCommand(this, commandType, ZwavePacketType.Set, bytes)
                {
                    Value = value
                };
                Node.Send(packet);
            }
        }

        public void SetValueAck(object value)
        {
            if (RequestStatusAfterSet || RequestNodeStatusAfterSet)
            {
                RequestValuesWithDelay();
                // On this path the acknowledged value is never passed to UpdateValue; only the
                // delayed request follows.
                return;
            }

            UpdateValue(value);
        }

        public void RequestValuesWithDelay()
        {
            // Stop then Start restarts the countdown, so several calls within three seconds
            // produce one request, three seconds after the last call.
            mRequestDelayTimer.Stop();
            mRequestDelayTimer.Start();
        }

        #endregion Public Methods

        protected abstract void UpdateValue(object value);

        #region Private Methods

        private void OnRequestDelayTimer(object sender, ElapsedEventArgs e)
        {
            // RequestStatusAfterSet wins when both flags are set; the node-wide request runs only
            // when this value's own flag is off. The handler runs on a timer thread.
            if (RequestStatusAfterSet)
            {
                RequestValue();
            }
            else
            {
                if (RequestNodeStatusAfterSet)
                {
                    Node.RequestValues();
                }
            }
        }

        #endregion Private Methods
    }
}
