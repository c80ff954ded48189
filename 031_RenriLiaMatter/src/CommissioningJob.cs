/*
 * Records one commissioning attempt from the moment it is built. Its status is worked out on every
 * read from the UTC clock and from whether MarkCompleted has been called. A job that has not
 * finished within three minutes counts as stale, and no timer is needed for that.
 */
using System;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter;

public class CommissioningJob
{
    private static readonly TimeSpan StaleThreshold = TimeSpan.FromMinutes(3);

    public CommissioningJob(int commissionAttemptId, string code, CommissionType type)
    {
        CommissionAttemptId = commissionAttemptId;
        Code = code;
        CommissionType = type;
        StartTimeUtc = DateTime.UtcNow;
    }

    public int CommissionAttemptId { get; }

    public string Code { get; }

    public CommissionType CommissionType { get; }

    public bool Success { get; private set; }

    private DateTime StartTimeUtc { get; }

    private DateTime? FinishTimeUtc { get; set; }

    public bool Completed => FinishTimeUtc.HasValue;

    /// <summary>
    /// Example: a job started four minutes ago and never completed gives Stale true and
    /// IsInProgress false. After MarkCompleted, Stale is false whatever the elapsed time.
    /// </summary>
    public bool Stale => !Completed && DateTime.UtcNow - StartTimeUtc > StaleThreshold;

    public bool IsInProgress => !Completed && !Stale;

    /// <summary>
    /// Can still be called after the job went stale; the status then turns to Success or Failed. A
    /// second call overwrites the finish time and the result.
    /// </summary>
    public void MarkCompleted(bool success)
    {
        FinishTimeUtc = DateTime.UtcNow;
        Success = success;
    }

    /// <summary>
    /// Stale is checked first, so an unfinished job past the threshold reports Stale and not
    /// InProgress.
    /// </summary>
    public CommissionJobStatus GetStatus()
    {
        if (Stale)
        {
            return CommissionJobStatus.Stale;
        }
        if (IsInProgress)
        {
            return CommissionJobStatus.InProgress;
        }

        if (Completed)
        {
            return Success ? CommissionJobStatus.Success : CommissionJobStatus.Failed;
        }

        return CommissionJobStatus.Unknown;
    }
}
