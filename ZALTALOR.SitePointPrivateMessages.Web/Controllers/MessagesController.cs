/*
 * Serves a message browser kept in session state. ImportMessages parses an uploaded XML export,
 * builds a fresh in-memory Lucene index and stores the resulting database. Index lists or searches
 * that database, Message shows one message by fingerprint, and Export turns all, visible or ticked
 * messages back into XML for download. Each action reads the session through the base class, so
 * Index, Message and Export only work after an import in the same session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Xml;
using System.Xml.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Store;
using ZALTALOR.SitePointPrivateMessages.Core.Infrastructure.Logging;
using ZALTALOR.SitePointPrivateMessages.Core.Model.DataImport;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;
using ZALTALOR.SitePointPrivateMessages.Core.Service;
using ZALTALOR.SitePointPrivateMessages.Web.Infrastructure;
using ZALTALOR.SitePointPrivateMessages.Web.Models;

namespace ZALTALOR.SitePointPrivateMessages.Web.Controllers
{
    /// <summary>
    /// Every action here relies on an import having filled the session; Index, Message and Export
    /// redirect home when it has not.
    /// </summary>
    public class MessagesController : SpPmControllerBase
    {
        /// <summary>
        /// Default-bound options count as empty, so a bare GET lists every message; any other input
        /// goes to the database's search.
        /// </summary>
        [HttpGet]
        public ActionResult Index(MessageSearchFormOptions opts)
        {
            if (CurrentMessageDb == null)
                return RedirectToAction("Index", "Home");

            if (opts == null || opts.IsEmpty)
                return View(new MessageSearchViewData(CurrentMessageDb, CurrentMessageDb.Messages));

            var selectedMessages =
                CurrentMessageDb.SearchMessages(opts.SearchTerm, opts.SelectedFolders, opts.SelectedUsers, opts.IncludeUsers);

            return View(new MessageSearchViewData(CurrentMessageDb, selectedMessages, opts));
        }

        [HttpGet]
        public ActionResult Message(string id)
        {
            if (CurrentMessageDb == null)
            {
                ErrorMessage = "No current message db!";
                return RedirectToAction("Index", "Home");
            }

            // This is a linear scan; if fingerprints repeat, the first match is the one shown.
            var messageToDisplay = CurrentMessageDb.Messages.FirstOrDefault(x => x.FingerPrint == id);

            if (messageToDisplay == null)
                return View("NoSuchMessage");

            return View(new MessageDetailsViewData(messageToDisplay));
        }

        [HttpPost]
        public ActionResult ImportMessages(HttpPostedFileBase messageFile, string errorReturnUrl)
        {
            if (messageFile == null)
                throw new ArgumentOutOfRangeException("messageFile", "MessageFile is null");

            var logger = new StringLogger();

            var reader = new XmlTextReader(messageFile.InputStream);
            // Clearing the resolver stops the reader from fetching external resources, such as
            // DTDs or entities, that the uploaded file names.
            reader.XmlResolver = null;
            var svc = new XmlFileImportExportService();
            SitePointMessageExport export;
            try
            {
                export = svc.GetMessagesFromXml(reader);
            }
            catch (InvalidOperationException x)
            {
                // Not well-formed, or not an export: back to the page given, else home, with the reason.
                ErrorMessage = x.Message;
                return Url.IsLocalUrl(errorReturnUrl) ? (ActionResult)Redirect(errorReturnUrl) : RedirectToAction("Index", "Home");
            }

            // Each import replaces the session's directory, analyzer and database, so previously
            // imported messages are dropped. The three must stay paired, because the searcher
            // built here is bound to this directory and analyzer.
            CurrentDirectory = new RAMDirectory();
            CurrentAnalyzer = new Lucene.Net.Analysis.Core.SimpleAnalyzer(Lucene.Net.Util.LuceneVersion.LUCENE_48);
            var searcher = new LuceneMessageSearcher(CurrentDirectory, CurrentAnalyzer);

            CurrentMessageDb = export.ImportMessages(searcher, logger);

            return RedirectToRoute(new { action = "Index", controller = "Messages" });
        }

        /// <summary>
        /// Each submit button posts its own name, so the non-empty string picks the mode. Msg
        /// carries one row per listed message, holding its fingerprint and tick box.
        /// </summary>
        [HttpPost]
        public ActionResult Export(string Export_All_Imported, string Export_All_Visible, string Export_Selected, MessageExportOption[] Msg)
        {
            if (CurrentMessageDb == null)
                return RedirectToAction("Index", "Home");

            // No rows listed posts no Msg.
            Msg = Msg ?? new MessageExportOption[0];

            // A full export is checked first and ignores Msg entirely.
            if (!string.IsNullOrEmpty(Export_All_Imported))
            {
                var fullExport = CurrentMessageDb.ExportMessages(new StringLogger());
                var svc = new XmlFileImportExportService();
                var xml = svc.SerializeMessages(fullExport);

                return downloadXmlResult(xml, "FullExport.xml");
            }

            IEnumerable<PrivateMessage> toExport = null;
            if (!string.IsNullOrEmpty(Export_All_Visible))
            {
                toExport = Msg.Select(opt => CurrentMessageDb.Messages.FirstOrDefault(x => x.FingerPrint == opt.FingerPrint));
            }

            // This is checked after Export_All_Visible, so if both were posted the selected rows
            // win.
            if (!string.IsNullOrEmpty(Export_Selected))
            {
                // For example, three rows with Action true only on the second give one message to
                // export.
                var selectedMessages = Msg.Where(x => x.Action);
                toExport = selectedMessages.Select(opt => CurrentMessageDb.Messages.FirstOrDefault(x => x.FingerPrint == opt.FingerPrint));
            }

            var logger = new StringLogger();
            var exportedMessages = new List<ExportedMessage>();
            // A fingerprint that no longer matches a message in the session is left out.
            foreach (var msg in toExport.Where(x => x != null))
            {
                exportedMessages.Add(msg.ConvertToExport(logger));
            }

            // Partial exports are flattened into one folder called Exported, whatever folders the
            // messages came from.
            var folder = new ExportedFolder{ Name = "Exported", Messages = exportedMessages.ToArray() };
            var export = new SitePointMessageExport();
            export.Folders = new[] { folder };
            
            var exporter = new XmlFileImportExportService();
            var result = exporter.SerializeMessages(export);

            return downloadXmlResult(result, "Export.xml");
        }

        /// <summary>
        /// Encodes the document text as UTF-8 bytes with no byte order mark; XDocument.ToString
        /// leaves out any XML declaration.
        /// </summary>
        private FileResult downloadXmlResult(XDocument doc, string fileName)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");

            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(doc.ToString()));
            return File(stream, "text/xml", fileName);
        }
    }
}
