/*
 * Covers rules of the private-message core. ExportedMessage conversion shares ForumUser objects
 * through a list passed into each call, and fills in ids learned later. ForumUser has its own
 * equality and text form. LuceneMessageSearcher searches an in-memory index, and date-bounded
 * searches run over the sample import. Convert fills a message with fixed values, so only the
 * sender, sender id and recipients vary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Xunit;
using ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging;
using ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;
using ZALTALOR.SitePointPrivateMessages.Core.Service;

namespace Tests.PrivateMessages
{
    public class CoreRuleTests
    {
        static PrivateMessage Convert(string from, int? fromId, string to, IList<ForumUser> users)
        {
            var message = new ExportedMessage { DateStamp = "2009-01-01 10:00", Title = "t", FromUser = from, FromUserId = fromId, ToUser = to, MessageBody = "b" };
            return message.ConvertToMessage(users, new StringLogger());
        }

        [Fact]
        public void ExportedMessage_SharesUsersByExactNameAndFillsInLateIds()
        {
            var users = new List<ForumUser>();
            // "alice, Bob" is split at the comma and trimmed; neither name has an id in this
            // message.
            var first = Convert("bob", 7, "alice, Bob", users);
            var second = Convert("alice", 12, "bob", users);

            // Names match exactly, so "Bob" becomes a user apart from "bob".
            Assert.Equal(new[] { "bob", "alice", "Bob" }, users.Select(u => u.Name));
            Assert.Same(first.ToUsers[0], second.FromUser);
            // The alice object created with no id in the first message is reused, and gets id 12
            // when she sends the second.
            Assert.Equal(12, second.FromUser.Id);
            Assert.Same(first.FromUser, second.ToUsers[0]);
            // Bob never sends, so his id stays ForumUser.UnknownId.
            Assert.Equal(ForumUser.UnknownId, first.ToUsers[1].Id);
        }

        [Fact]
        public void ForumUser_EqualsByIdAndNameAndShowsUnknownIds()
        {
            Assert.True(new ForumUser { Id = 12, Name = "bob" } == new ForumUser { Id = 12, Name = "bob" });
            Assert.True(new ForumUser { Id = 7, Name = "bob" } != new ForumUser { Id = 12, Name = "bob" });
            // == with null answers false, while Equals with a null ForumUser throws.
            Assert.False(new ForumUser() == null);
            Assert.Throws<ArgumentNullException>(() => new ForumUser().Equals((ForumUser)null));
            Assert.Equal("bob [12]", new ForumUser { Id = 12, Name = "bob" }.ToString());
            // A user with no id shows "??" in place of the number.
            Assert.Equal("dave [??]", new ForumUser { Name = "dave" }.ToString());
        }

        [Fact]
        public void LuceneMessageSearcher_SearchesWhatWasIndexedLast()
        {
            var searcher = new LuceneMessageSearcher(new RAMDirectory(), new SimpleAnalyzer(LuceneVersion.LUCENE_48));
            var users = new List<ForumUser>();
            var first = Convert("bob", 7, "alice", users);
            searcher.IndexMessages(new[] { first });
            // SimpleAnalyzer lowercases and splits on non-letters, so the one-letter body "b" is a
            // term that "b" finds.
            Assert.Equal(new[] { first }, searcher.SearchMessages("b"));

            var second = Convert("alice", 12, "bob", users);
            second.Body = "again";
            searcher.IndexMessages(new[] { second });
            Assert.Equal(new[] { second }, searcher.SearchMessages("again"));
        }

        [Fact]
        public void SearchMessages_DateBoundsAreInclusive()
        {
            var searcher = new LuceneMessageSearcher(new RAMDirectory(), new SimpleAnalyzer(LuceneVersion.LUCENE_48));
            var db = new XmlFileImportExportService().GetMessagesFromXml(MessagesTests.SamplePath).ImportMessages(searcher, new StringLogger());

            // The expected titles depend on the sample export's dates; the test relies on messages
            // at the bounds being included.
            var between = db.SearchMessages(null, null, null, new DateTime(2009, 3, 2, 9, 15, 0), new DateTime(2009, 3, 2, 10, 30, 0));
            Assert.Equal(new[] { "Welcome to the forums", "Re: Welcome to the forums" }, between.Select(m => m.Title));
        }
    }
}
