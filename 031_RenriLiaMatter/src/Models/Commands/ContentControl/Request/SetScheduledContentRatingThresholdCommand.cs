namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Content control request that sets the rating threshold for scheduled content.
    /// </summary>
    public class SetScheduledContentRatingThresholdCommand
    {
        /// <summary>
        /// The rating string is stored without validation.
        /// </summary>
        public SetScheduledContentRatingThresholdCommand(string rating)
        {
            Rating = rating;
        }

        /// <summary>
        /// Gets or sets the rating threshold for scheduled content.
        /// </summary>
        public string Rating { get; set; }
    }
}
