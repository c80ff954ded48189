/*
 * Wraps an access restriction entry list as the single payload of a fabric restrictions review
 * request.
 */
using RenriLia.Matter.Models.Structs.AccessControl;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.AccessControl.Request
{
    public class ReviewFabricRestrictionsCommand
    {
        public List<AccessRestrictionEntryStruct> ARL;

        public ReviewFabricRestrictionsCommand(
            List<AccessRestrictionEntryStruct> arl)
        {
            // Keeps the caller's list reference.
            ARL = arl;
        }
    }
}
