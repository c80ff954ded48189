/*
 * Puts the driver into controller-change mode instead of add-node mode, and keeps every status
 * reaction it inherits from Inclusion; Start sends true and Stop sends false.
 */
using RenriLia.Zwave;

namespace RenriLia.Zwave.Procedures
{
    public class ControllerChange : Inclusion
    {
        public override string ProcedureName
        {
            get
            {
                return "Controller Change";
            }
        }
        public ControllerChange(Zwave device) : base(device)
        {
        }
        public override void Start()
        {
            Driver.ControllerChange(true);
        }

        public override void Stop()
        {
            Driver.ControllerChange(false);
        }
    }
}
