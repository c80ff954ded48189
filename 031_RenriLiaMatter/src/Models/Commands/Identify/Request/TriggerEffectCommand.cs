/*
 * Holds a trigger effect request: an effect identifier and an effect variant, each stored from the
 * constructor argument of the same name.
 */
using RenriLia.Matter.Models.Enums.Identify;

namespace RenriLia.Matter.Models.Commands.Identify.Request
{
	public class TriggerEffectCommand
	{
		public TriggerEffectCommand(EffectIdentifier effectIdentifier, EffectVariant effectVariant)
		{
			EffectVariant = effectVariant;
			EffectIdentifier = effectIdentifier;
		}

		public EffectVariant EffectVariant { get; set; }
		public EffectIdentifier EffectIdentifier { get; set; }
	}
}
