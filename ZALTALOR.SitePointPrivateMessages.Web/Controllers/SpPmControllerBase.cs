/*
 * Gives every controller typed access to per-user state. The message database, Lucene directory
 * and analyzer live in Session, while ErrorMessage lives in TempData so it survives a single
 * redirect. The getters use as-casts, so a missing or mistyped entry reads as null.
 */
using System.Web.Mvc;
using Lucene.Net.Analysis;
using Lucene.Net.Store;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Web.Controllers
{
    public class SpPmControllerBase : Controller
    {
        public MessageDatabase CurrentMessageDb
        {
            get { return Session["CurrentMessageDb"] as MessageDatabase; }
            set { Session["CurrentMessageDb"] = value; }
        }

        public Directory CurrentDirectory
        {
            get { return Session["CurrentDirectory"] as Directory; }
            set { Session["CurrentDirectory"] = value; }
        }

        public Analyzer CurrentAnalyzer
        {
            get { return Session["CurrentAnalyzer"] as Analyzer; }
            set { Session["CurrentAnalyzer"] = value; }
        }

        public string ErrorMessage
        {
            get { return TempData["ErrorMessage"] as string; }
            set { TempData["ErrorMessage"] = value; }
        }
    }
}
