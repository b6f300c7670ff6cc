/*
 * Exercises MessagesController end to end over the sample export. Import posts a file, checks the
 * redirect to Messages/Index, and returns the same controller, whose session now holds the message
 * database. The other tests search it, show single messages, and export files that are imported
 * again through the same path to check the round trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using Xunit;
using ZALTALOR.SitePointPrivateMessages.Web.Controllers;
using ZALTALOR.SitePointPrivateMessages.Web.Models;

namespace Tests.PrivateMessages
{
    public class MessagesTests
    {
        /// <summary>
        /// The sample export is read from the data folder beside the test binaries; CoreRuleTests
        /// uses it too.
        /// </summary>
        internal static readonly string SamplePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "SampleExport.xml");

        static MessagesController Import(Stream file)
        {
            var controller = FakeHttpContext.Controller<MessagesController>();
            // The second argument is null.
            var result = (RedirectToRouteResult)controller.ImportMessages(new FakePostedFile(file), null);
            Assert.Equal("Messages/Index", result.RouteValues["controller"] + "/" + result.RouteValues["action"]);
            return controller;
        }

        static MessagesController ImportSample()
        {
            // The file is closed as soon as Import returns, so the import must have read it in
            // full by then.
            using (var file = File.OpenRead(SamplePath)) return Import(file);
        }

        [Fact]
        public void ImportFillsTheSessionAndListsEveryMessage()
        {
            var controller = ImportSample();

            var db = controller.CurrentMessageDb;
            Assert.Equal(new[] { "Inbox", "Sent Items" }, db.Folders.Select(f => f.Name));
            Assert.Equal(4, db.Users.Count());
            var model = (MessageSearchViewData)((ViewResult)controller.Index(new MessageSearchFormOptions())).Model;
            // Default search options list all eight messages of the sample.
            Assert.Equal(8, model.SelectedMessages.Count());
        }

        [Fact]
        public void SearchNarrowsByTermUsersFoldersAndNeedsAnImport()
        {
            var controller = ImportSample();
            Func<MessageSearchFormOptions, MessageSearchViewData> search = o => (MessageSearchViewData)((ViewResult)controller.Index(o)).Model;

            // The term "pub" matches only the message titled "Meetup in April".
            Assert.Equal(new[] { "Meetup in April" }, search(new MessageSearchFormOptions { SearchTerm = "pub" }).SelectedMessages.Select(m => m.Title));
            // "carol" matches only a user name, so excluding users finds nothing.
            Assert.Empty(search(new MessageSearchFormOptions { SearchTerm = "carol", IncludeUsers = false }).SelectedMessages);
            var withUsers = search(new MessageSearchFormOptions { SearchTerm = "carol", SelectedFolders = new[] { "Inbox" } });
            // Titles are sorted before comparing, so the order of results does not matter here.
            Assert.Equal(new[] { "Book review", "Welcome to the forums", "Your CSS question" }, withUsers.SelectedMessages.Select(m => m.Title).OrderBy(t => t));
            Assert.Equal(new[] { "alice", "bob", "carol" }, withUsers.UsersList.Select(u => u.Name));
            // User id 23 in Sent Items selects two messages.
            Assert.Equal(2, search(new MessageSearchFormOptions { SelectedUsers = new[] { 23 }, SelectedFolders = new[] { "Sent Items" } }).SelectedMessages.Count());

            var fresh = FakeHttpContext.Controller<MessagesController>();
            // A controller with no import in its session redirects to Home instead of showing
            // results.
            Assert.Equal("Home", ((RedirectToRouteResult)fresh.Index(new MessageSearchFormOptions())).RouteValues["controller"]);
        }

        [Fact]
        public void MessageShowsByFingerprintOrNoSuchMessage()
        {
            var controller = ImportSample();
            var first = controller.CurrentMessageDb.Messages.First();

            var shown = (ViewResult)controller.Message(first.FingerPrint);
            // The fingerprint lookup returns the very message object held in the database.
            Assert.Same(first, ((MessageDetailsViewData)shown.Model).Message);
            Assert.Equal("Hi Alice,<br />glad to see you here. Ask away if the rules are unclear.", first.HtmlBody());
            // An unknown fingerprint gives the NoSuchMessage view, not an exception.
            Assert.Equal("NoSuchMessage", ((ViewResult)controller.Message("0000")).ViewName);
        }

        [Fact]
        public void ExportsDownloadFilesThatImportAgain()
        {
            var controller = ImportSample();
            var all = controller.CurrentMessageDb.Messages.ToList();
            // Each row carries a message's fingerprint; only the third row, index 2, is ticked.
            var rows = all.Select((m, i) => new MessageExportOption { FingerPrint = m.FingerPrint, Action = i == 2 }).ToArray();

            // Which of the first three arguments holds "Export" picks the export kind; the first
            // gives a full export named FullExport.xml, keeping folders.
            var full = (FileStreamResult)controller.Export("Export", null, null, rows);
            Assert.Equal("FullExport.xml", full.FileDownloadName);
            // Import re-reads the returned stream, so the download must be a valid import file.
            var fullAgain = Import(full.FileStream).CurrentMessageDb;
            Assert.Equal(new[] { "Inbox", "Sent Items" }, fullAgain.Folders.Select(f => f.Name));
            Assert.Equal(all.Select(m => m.FingerPrint), fullAgain.Messages.Select(m => m.FingerPrint));

            // The second argument exports the rows passed in, here all but the first four, in
            // their order.
            var visible = (FileStreamResult)controller.Export(null, "Export", null, rows.Skip(4).ToArray());
            Assert.Equal(all.Skip(4).Select(m => m.Title), Import(visible.FileStream).CurrentMessageDb.Messages.Select(m => m.Title));

            // The third argument exports only ticked rows, as Export.xml in a single "Exported"
            // folder.
            var selected = (FileStreamResult)controller.Export(null, null, "Export", rows);
            Assert.Equal("Export.xml", selected.FileDownloadName);
            var selectedAgain = Import(selected.FileStream).CurrentMessageDb;
            Assert.Equal("Exported", selectedAgain.Folders.Single().Name);
            Assert.Equal(all[2].Title, selectedAgain.Messages.Single().Title);
        }
    }
}
