/*
 * Builds the information service at service iid 1. It holds identify, manufacturer, model, name
 * and serial number characteristics at iids 2 to 6, plus a firmware revision at iid 7 when one is
 * given.
 */
using ZalraNor.References;
using ZalraNor.References.Base;
using System.Collections.Generic;

namespace ZalraNor.HAP.Service
{
    public class AccessoryInformationService : HAPService
    {
        public AccessoryInformationService(string manufacturerName, string modelName, string accessoryName, string serial, string firmware = null) : base("3E", 1, new List<ReferenceBase>())
        {
            var identify = new Identify() { Iid = 2 };
            var manufacturer = new Manufacturer() { Iid = 3, ManufacturerValue = manufacturerName };
            var model = new Model() { Iid = 4, ModelValue = modelName };
            var name = new Name() { Iid = 5, NameValue = accessoryName };
            var serialNumber = new SerialNumber() { Iid = 6, SerialNumberValue = serial };

            // These are added straight to Characteristics instead of being passed to the base
            // constructor, so that constructor's null filter does not apply to them.
            Characteristics.Add(identify.GetCharacteristicData());
            Characteristics.Add(manufacturer.GetCharacteristicData());
            Characteristics.Add(model.GetCharacteristicData());
            Characteristics.Add(name.GetCharacteristicData());
            Characteristics.Add(serialNumber.GetCharacteristicData());

            // With no firmware, iid 7 stays unused and the service has five characteristics.
            if (firmware != null) {
                var firmwareRevision = new FirmwareRevision() { Iid = 7, FirmwareRevisionValue = firmware };
                Characteristics.Add(firmwareRevision.GetCharacteristicData());
            }
        }
    }
}
