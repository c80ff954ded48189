/*
 * Two connection choices, each labelled with a Description display text.
 */
using System.ComponentModel;

namespace RenriLia.EIB.Common
{
	public enum JigsawConnectionType
	{
		[Description("Jigsaw KNX Interface")]
		Jigsaw,
		[Description("KNX IP")]
		External
	}
}
