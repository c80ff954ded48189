/*
 * Keeps commissioning jobs in a dictionary keyed by attempt ids that it hands out itself, counting
 * up from zero on each AddJob. Callers keep the returned id to fetch, inspect or remove their job,
 * and GetCommissionJobInfos reads the current status of every stored job.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter;

public class CommissionJobTracker
{
    private readonly Dictionary<int, CommissioningJob> _jobs = new();

    private int _commissionAttemptId;

    public int AddJob(string code, CommissionType commissionType)
    {
        var commissionAttemptId = GetNewAttemptId();

        var job = new CommissioningJob(commissionAttemptId, code, commissionType);
        _jobs[job.CommissionAttemptId] = job;

        return commissionAttemptId;
    }

    /// <summary>
    /// Returns null for an id that was never issued or has been removed.
    /// </summary>
    public CommissioningJob GetJob(int commissionAttemptId) => _jobs.GetValueOrDefault(commissionAttemptId);

    public List<KeyValuePair<int, CommissioningJob>> GetAllJobs() => _jobs.ToList();

    public List<CommissionJobInfo> GetCommissionJobInfos()
    {
        var infos = new List<CommissionJobInfo>();
        // Calls GetStatus at this moment, so a job can read as stale here without anything having
        // changed it.
        infos.AddRange(_jobs.Values.Select(job => new CommissionJobInfo(job.CommissionAttemptId, job.Code, job.CommissionType, job.GetStatus())));
        return infos;
    }

    public void ClearAllJobs() => _jobs.Clear();

    public void RemoveJob(int commissionAttemptId) => _jobs.Remove(commissionAttemptId);

    /// <summary>
    /// Post-increment: the first job gets 0 and the next gets 1. ClearAllJobs does not reset the
    /// counter, so ids are not reused after a clear.
    /// </summary>
    private int GetNewAttemptId() => _commissionAttemptId++;
}
