/*
 * Request model pairing an effect identifier with an effect variant typed as object, so any value,
 * including a boxed number, can be stored.
 */
using RenriLia.Matter.Models.Enums.OnOff;

namespace RenriLia.Matter.Models.Commands.OnOff.Request
{
    public class OffWithEffectCommand
    {
        public OffWithEffectCommand(EffectIdentifier effectIdentifier, object effectVariant)
        {
            EffectIdentifier = effectIdentifier;
            EffectVariant = effectVariant;
        }
        public EffectIdentifier EffectIdentifier { get; set; }
        public object EffectVariant { get; set; }
    }
}
