/*
 * Sends the import-marked rows of a KNX import list to an injected matching function and turns its
 * reply into address-keyed suggestion tables plus counts. Cancellation and exceptions come back as
 * outcomes rather than being thrown. Separately, TakeSnapshot records every row's editable fields,
 * and Undo writes them back and clears the snapshot, so each snapshot can be restored only once.
 */
using BOSCommon.Dtos;
using RenriLia.EIB.Config.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BOSConfig.Editors.Devices.EIB
{
    /// <summary>
    /// Canceled, Error and Empty results leave both dictionaries null and both counts zero, so
    /// CanApply is false for them.
    /// </summary>
    public sealed class KnxAiMatchResult
    {
        public AiMatchOutcome Outcome { get; init; }
        public Dictionary<string, KnxImportSuggestionDto> Suggestions { get; init; }
        public Dictionary<string, KnxImportSuggestionDto> StatusSuggestions { get; init; }
        public int PairedCount { get; init; }
        public int TemplatedCount { get; init; }
        public Exception Error { get; init; }
        public bool CanApply => Outcome == AiMatchOutcome.Success && Suggestions != null;
    }

    /// <summary>
    /// Form-free logic behind the per-row AI object matching. Only rows with
    /// <c>Import == true</c> are sent, and a full per-row snapshot can be restored by Undo.
    /// </summary>
    public sealed class KnxAiMatchController
    {
        /// <summary>
        /// Holds the row object itself, not a copy, so Undo writes the saved values back into the
        /// same instances the caller shows.
        /// </summary>
        public sealed class SnapshotEntry
        {
            public ImportObject Obj { get; }
            public string StatusAddress { get; }
            public string Template { get; }
            public bool Import { get; }
            public string StatusText { get; }
            public bool IsStatusAddress { get; }
            public bool AiStatusAddress { get; }
            public bool AiTemplate { get; }
            public SnapshotEntry(ImportObject obj, string statusAddress, string template, bool import,
                                 string statusText, bool isStatusAddress, bool aiStatusAddress, bool aiTemplate)
            {
                Obj = obj;
                StatusAddress = statusAddress;
                Template = template;
                Import = import;
                StatusText = statusText;
                IsStatusAddress = isStatusAddress;
                AiStatusAddress = aiStatusAddress;
                AiTemplate = aiTemplate;
            }
        }

        private readonly IReadOnlyList<ImportObject> _objects;
        private readonly Func<KnxImportMappingRequest, CancellationToken, Task<KnxImportMappingResponse>> _matchAsync;
        /// <summary>
        /// Null until TakeSnapshot runs and reset to null by Undo, which is what CanUndo reports.
        /// </summary>
        private List<SnapshotEntry> _snapshot;

        public KnxAiMatchController(IReadOnlyList<ImportObject> objects,
            Func<KnxImportMappingRequest, CancellationToken, Task<KnxImportMappingResponse>> matchAsync)
        {
            _objects = objects ?? throw new ArgumentNullException(nameof(objects));
            _matchAsync = matchAsync ?? throw new ArgumentNullException(nameof(matchAsync));
        }

        public bool CanUndo => _snapshot != null;

        /// <summary>
        /// A second call replaces the earlier snapshot, so only the most recent state can be
        /// restored.
        /// </summary>
        public void TakeSnapshot()
        {
            _snapshot = _objects.Select(o => new SnapshotEntry(
                o, o.EIBStatusAddress, o.SuggestedTemplate, o.Import, o.StatusText,
                o.IsStatusAddress, o.AiStatusAddress, o.AiTemplate)).ToList();
        }

        public async Task<KnxAiMatchResult> RunAsync(CancellationToken token)
        {
            // Rows with Import false are left out of the request, and the device type is sent as
            // its ToString text.
            KnxImportMappingRequest request = new KnxImportMappingRequest
            {
                Objects = _objects.Where(o => o.Import).Select(o => new KnxImportDto
                {
                    Path = o.Path,
                    Address = o.EIBAddress,
                    Name = o.DeviceName,
                    Dpt = o.EIBDeviceType.ToString(),
                }).ToList()
            };

            KnxImportMappingResponse response;
            try
            {
                response = await _matchAsync(request, token);
            }
            catch (OperationCanceledException)
            {
                return new KnxAiMatchResult { Outcome = AiMatchOutcome.Canceled };
            }
            catch (Exception ex)
            {
                return new KnxAiMatchResult { Outcome = AiMatchOutcome.Error, Error = ex };
            }

            // One non-empty list is enough for Success: for example, no controls but three
            // statuses yields Success with an empty Suggestions dictionary.
            if (response == null || ((response.Controls == null || response.Controls.Count == 0)
                && (response.Statuses == null || response.Statuses.Count == 0)))
            {
                return new KnxAiMatchResult { Outcome = AiMatchOutcome.Empty };
            }

            Dictionary<string, KnxImportSuggestionDto> controls = ToSuggestionLookup(response.Controls);
            Dictionary<string, KnxImportSuggestionDto> suggestions = controls;
            Dictionary<string, KnxImportSuggestionDto> statusSuggestions = ToSuggestionLookup(response.Statuses);
            // Reply stats take precedence; otherwise counts come from the controls only, e.g. four
            // controls, two with a status address and three with a template, give paired 2 and
            // templated 3.
            int paired = response.Stats != null ? response.Stats.PairedCount
                : controls.Values.Count(o => !String.IsNullOrWhiteSpace(o.StatusAddress));
            int templated = response.Stats != null ? response.Stats.TemplatedCount
                : controls.Values.Count(o => !String.IsNullOrWhiteSpace(o.Template));

            return new KnxAiMatchResult
            {
                Outcome = AiMatchOutcome.Success,
                Suggestions = suggestions,
                StatusSuggestions = statusSuggestions,
                PairedCount = paired,
                TemplatedCount = templated
            };
        }

        /// <summary>
        /// Entries with a blank Address are dropped, and for duplicate addresses the first entry
        /// wins; keys compare ordinally, so case and spacing matter.
        /// </summary>
        private static Dictionary<string, KnxImportSuggestionDto> ToSuggestionLookup(List<KnxImportSuggestionDto> suggestions)
        {
            return (suggestions ?? new List<KnxImportSuggestionDto>())
                .Where(o => !String.IsNullOrWhiteSpace(o.Address))
                .GroupBy(o => o.Address)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.Ordinal);
        }

        /// <returns>The snapshot rows restored, or null if there is nothing to undo.</returns>
        public IReadOnlyList<SnapshotEntry> Undo()
        {
            if (_snapshot == null)
            {
                return null;
            }

            // The restored list is returned so the caller can refresh exactly those rows.
            List<SnapshotEntry> restored = _snapshot;
            foreach (SnapshotEntry s in restored)
            {
                s.Obj.EIBStatusAddress = s.StatusAddress;
                s.Obj.SuggestedTemplate = s.Template;
                s.Obj.Import = s.Import;
                s.Obj.StatusText = s.StatusText;
                s.Obj.IsStatusAddress = s.IsStatusAddress;
                s.Obj.AiStatusAddress = s.AiStatusAddress;
                s.Obj.AiTemplate = s.AiTemplate;
            }

            _snapshot = null;
            return restored;
        }
    }
}
