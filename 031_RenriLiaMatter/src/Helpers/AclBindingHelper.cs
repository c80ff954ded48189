/*
 * Decides whether a node already has an access-control entry covering an endpoint, and builds a
 * replacement entry list that grants it Operate access over CASE. The existence check looks only
 * at subjects and targets, while the builder also requires Operate privilege and CASE auth mode
 * before it reuses an entry. The builder converts every existing entry, extends at most one of
 * them with the node, and otherwise appends a new entry.
 */
using RenriLia.Matter.Models.Enums.AccessControl;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.AccessControl;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.Matter.Helpers
{
    public static class AclBindingHelper
    {
        public static bool AclEntryAlreadyExists(List<AccessControlEntryStruct> aclEntries, ulong bindingNodeId, ushort targetEndpointId)
        {
            // An entry with no targets covers every endpoint, and so does a target whose endpoint
            // is null. Privilege and auth mode are not checked here.
            return aclEntries.Any(entry =>
                entry.Subjects.Contains(bindingNodeId) &&
                (entry.Targets.Count == 0 ||
                 entry.Targets.Any(target => target.Endpoint == null || target.Endpoint == targetEndpointId)));
        }

        public static List<AccessControlEntryObject> BuildUpdatedAclEntries(
            List<AccessControlEntryStruct> existingEntries,
            ulong bindingNodeId,
            ushort targetEndpointId)
        {
            var updatedEntries = new List<AccessControlEntryObject>();
            bool subjectAdded = false;

            foreach (var entry in existingEntries)
            {
                var entryObject = entry.ToAccessControlEntryObject();

                // Only the first qualifying entry in list order gets the node; later matches are
                // copied unchanged. For example, if two Operate CASE entries both have no targets,
                // only the first gains the subject.
                if (!subjectAdded && CanAddSubjectToEntry(entry, targetEndpointId))
                {
                    entryObject.Subjects = [.. entry.Subjects, bindingNodeId];
                    subjectAdded = true;
                }

                updatedEntries.Add(entryObject);
            }

            // This also runs on an empty input list, so an empty list yields exactly one new
            // entry.
            if (!subjectAdded)
            {
                updatedEntries.Add(CreateAclEntry(bindingNodeId, targetEndpointId));
            }

            return updatedEntries;
        }

        private static bool CanAddSubjectToEntry(AccessControlEntryStruct entry, ushort targetEndpointId)
        {
            return entry.Privilege == AccessControlEntryPrivilegeEnum.Operate &&
                   entry.AuthMode == AccessControlEntryAuthModeEnum.CASE &&
                   (entry.Targets.Count == 0 ||
                    entry.Targets.Any(t => t.Endpoint == null || t.Endpoint == targetEndpointId));
        }

        /// <summary>
        /// Privilege and auth mode are stored as their integer enum values.
        /// </summary>
        private static AccessControlEntryObject CreateAclEntry(ulong bindingNodeId, ushort targetEndpointId) => new()
        {
            Privilege = (int)AccessControlEntryPrivilegeEnum.Operate,
            AuthMode = (int)AccessControlEntryAuthModeEnum.CASE,
            Subjects = [
                bindingNodeId
            ],
            Targets = [
                new()
                {
                    Endpoint = targetEndpointId
                }
            ]
        };
    }
}
