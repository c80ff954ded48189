/*
 * Abstract base for device nodes that look up their parent SMAWebBox through the host and expose
 * Enabled and DeviceKey settings that raise change notifications. Subclasses fetch their readings
 * through GetDataAsync and apply them through FillData. Init2 must run once Host is available, so
 * that Sma points to the parent web box.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.SMA.Common
{
    [Serializable]
    public abstract class SMASubdevice : NodeBase
    {
        private bool _enabled;
        private string _deviceKey;
        private SMAWebBox _sma;



        protected SMASubdevice()
        {
            // Only this constructor sets Enabled; the deserialization constructor below does not.
            this.Enabled = true;
        }
        protected SMASubdevice(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [NodeSetting(DisplayName = "Enabled", Category = "Connection", Description = "Device enabled.")]
        public bool Enabled
        {
            get { return this._enabled; }
            set
            {
                this._enabled = value;
                this.OnPropertyChanged("Enabled");
            }
        }

        [NodeSetting(DisplayName = "Device Key", Category = "Connection", Description = "Device key")]
        public string DeviceKey
        {
            get { return this._deviceKey; }
            set
            {
                this._deviceKey = value;
                this.OnPropertyChanged("DeviceKey");
            }
        }

        public SMAWebBox Sma
        {
            get { return this._sma; }
            set
            {
                this._sma = value;
                this.OnPropertyChanged("Sma");
            }
        }

        public void Init2()
        {
            // The assignment goes through the Sma setter, so listeners get a change notification
            // for Sma.
            this.Sma = (SMAWebBox)this.Host.GetParentObject(typeof(SMAWebBox));
        }


        public abstract Task GetDataAsync();
        public abstract void FillData(object data);
    }
}
