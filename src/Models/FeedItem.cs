/*
 * Holds one feed post in settable fields. PublicationDate is a DateTimeOffset, so the feed's
 * offset is kept, and the int counts and ids default to zero.
 */
using System;

namespace MELLERIX.Models
{
    /// <summary>
    /// One post of the blog's feed, as FeedParser fills it.
    /// </summary>
    public class FeedItem
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
        public DateTimeOffset PublicationDate { get; set; }
        public Category Category { get; set; }
        public string Content { get; set; }
        public string CommentRss { get; set; }
        public int CommentsCount { get; set; }
        public string Creator { get; set; }
        public int PubId { get; set; }
        public string ImageUrl { get; set; }
    }
}
