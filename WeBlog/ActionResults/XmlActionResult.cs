/*
 * Writes an XDocument as the HTTP response body, marking it as XML and streaming it through an
 * XmlWriter over the response's text output.
 */
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;
using System.Xml;

namespace WeBlog.ActionResults
{
	public class XmlActionResult : ActionResult
	{
		public XDocument Xml { get; set; }

		public override void ExecuteResult(ControllerContext context)
		{
			context.HttpContext.Response.ContentType = "text/xml";
			context.HttpContext.Response.HeaderEncoding = System.Text.Encoding.UTF8;
			// Disposing the writer flushes its buffered XML into the response; Xml must be set
			// beforehand.
			using (XmlWriter writer = XmlWriter.Create(context.HttpContext.Response.Output))
			{
				Xml.WriteTo(writer);
			}
		}
	}
}
