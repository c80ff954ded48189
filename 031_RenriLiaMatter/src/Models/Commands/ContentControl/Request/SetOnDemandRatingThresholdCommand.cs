using RenriLia.Matter.Models.Enums.ContentControl;

namespace RenriLia.Matter.Models.Commands.ContentControl.Request
{
    /// <summary>
    /// Content control request that sets the rating threshold for on-demand content.
    /// </summary>
    public class SetOnDemandRatingThresholdCommand
    {
        /// <summary>
        /// The rating is a free string and is not checked against any rating enum here.
        /// </summary>
        public SetOnDemandRatingThresholdCommand(string rating)
        {
            Rating = rating;
        }

        /// <summary>
        /// Gets or sets the rating threshold for on demand content.
        /// </summary>
        public string Rating { get; set; }
    }
}
