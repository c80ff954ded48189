/*
 * Records one commissioning attempt as an attempt id, a code string, a commissioning type and a
 * job status; it carries no JSON attributes and is marked Serializable.
 */
using System;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    [Serializable]
    public class CommissionJobInfo
    {
        #region PUBLIC METHODS

        public CommissionJobInfo()
        {
        }

        /// <summary>
        /// Copies the four arguments directly with no checks, so a null code replaces the empty
        /// default as given.
        /// </summary>
        public CommissionJobInfo(
            int commissionAttemptId,
            string code,
            CommissionType type,
            CommissionJobStatus status)
        {
            this.CommissionAttemptId = commissionAttemptId;
            this.Code = code;
            this.CommissionType = type;
            this.Status = status;
        }

        #endregion

        #region PUBLIC PROPERTIES

        public int CommissionAttemptId { get; set; }

        public string Code { get; set; } = string.Empty;

        public CommissionType CommissionType { get; set; }

        public CommissionJobStatus Status { get; set; }

        #endregion
    }

    #endregion
}
