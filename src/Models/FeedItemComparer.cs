/*
 * Orders feed items newest first: a later PublicationDate sorts before an earlier one, and equal
 * dates compare as 0.
 */
using System.Collections.Generic;

namespace MELLERIX.Models
{
    public class FeedItemComparer : IComparer<FeedItem>
    {
        public int Compare(FeedItem x, FeedItem y)
        {
            if (x.PublicationDate == y.PublicationDate)
            {
                return 0;
            }

            if (x.PublicationDate > y.PublicationDate)
            {
                return -1;
            }

            return 1;
        }
    }
}
