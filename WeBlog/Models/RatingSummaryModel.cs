/*
 * Summarises a post's ratings as a vote count and an average score.
 */
using System.Linq;
using WeBlog.Models;

namespace WeBlog.Models
{
    public class RatingSummaryModel
    {

        public int Votes { get; set; }
        public float AverageScore { get; set; }

        public RatingSummaryModel(Post post)
        {
            // Average throws on an empty sequence, so a post with no ratings gets 0 votes and a
            // score of 0; ratings of 4 and 5 give Votes 2 and AverageScore 4.5.
            if (!post.PostRatings.Any())
            {
                Votes = 0;
                AverageScore = 0;
            }
            else
            {
                Votes = post.PostRatings.Count();
                AverageScore = post.PostRatings.Average(x => x.Rating);
            }
        }
    }
}
