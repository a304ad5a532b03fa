/*
 * Parses an RSS stream into FeedItem objects with SyndicationFeed on a thread-pool task. Each
 * syndication item becomes a new T: standard fields are read directly, and extension elements such
 * as encoded content, creator, post id, comment count and comment feed are looked up by element
 * name through GetValueByOuterName. The image URL comes from the first img tag in the encoded
 * content, found by StringHelpers. A comment count that cannot be parsed becomes 0, and a post id
 * that cannot be parsed becomes -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

using MELLERIX.Models;

using System.ServiceModel.Syndication;

namespace MELLERIX.Helpers
{
    public static class FeedParser
    {
        public static Task<IEnumerable<T>> ParseNews<T>(Stream rss) where T : FeedItem, new() => Task.Run(() =>
        {
            using (var xmlReader = XmlReader.Create(rss))
            {
                var syndicationFeed = SyndicationFeed.Load(xmlReader);
                // Select is lazy, so this projection runs when the caller enumerates the result,
                // not inside Task.Run. Every item needs a title and at least one link, or
                // enumeration throws; a missing summary or category leaves that value empty.
                var news = syndicationFeed?.Items.Select(item => new T
                {
                    Title = item.Title.Text,
                    Link = item.Links.First().Uri.ToString(),
                    Description = item.Summary?.Text,
                    PublicationDate = item.PublishDate.ToLocal(),
                    Category = new Category(item.Categories.FirstOrDefault()?.Name ?? string.Empty),
                    Content = GetValueByOuterName(item, "encoded"),
                    CommentRss = GetValueByOuterName(item, "commentRss"),
                    CommentsCount = int.TryParse(GetValueByOuterName(item, "comments", "http://purl.org/rss/1.0/modules/slash/"), out var commentsCount) ? commentsCount : 0,
                    Creator = GetValueByOuterName(item, "creator"),
                    PubId = int.TryParse(GetValueByOuterName(item, "post-id"), out var pubId) ? pubId : -1,
                    ImageUrl = StringHelpers.ExtractImageFromUrl(GetValueByOuterName(item, "encoded")),
                }) ?? new List<T>();
                return news;
            }
        });

        /// <summary>
        /// Returns the text of the single extension element with this outer name, or null when none
        /// matches. When a namespace is passed, the element must also be in that namespace. Single
        /// throws if two or more elements match.
        /// </summary>
        private static string GetValueByOuterName(SyndicationItem item, string outerName, string ns = null)
        {
            if (!string.IsNullOrEmpty(ns))
            {
                if (item.ElementExtensions.All(x => x.OuterNamespace != ns || x.OuterName != outerName)) return null;
                return item.ElementExtensions.Single(x => x.OuterNamespace == ns && x.OuterName == outerName).GetObject<XElement>().Value;
            }

            // Without a namespace, a same-named element from any namespace matches, so "creator"
            // is found whatever namespace the feed declares it in.
            if (item.ElementExtensions.All(x => x.OuterName != outerName)) return null;
            return item.ElementExtensions.Single(x => x.OuterName == outerName).GetObject<XElement>().Value;
        }
    }
}
