// Stand-in for XML-RPC.NET's XmlRpcService: an IHttpHandler that answers a methodCall with the method named by its interfaces' XmlRpcMethod attributes.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    public abstract class XmlRpcService : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        /// <summary>
        /// Every request is read as a methodCall, while the library's service also answers GET with
        /// a page describing its methods.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            XElement answer;
            try
            {
                var call = XDocument.Load(context.Request.InputStream).Root;
                var name = ((string)call.Element("methodName") ?? "").Trim();
                var method = GetType().GetInterfaces().SelectMany(i => i.GetMethods())
                    .FirstOrDefault(m => m.GetCustomAttributes(typeof(XmlRpcMethodAttribute), true)
                        .Cast<XmlRpcMethodAttribute>().Any(a => a.Method == name));
                if (method == null)
                    throw new XmlRpcFaultException(-32601, "Unsupported method: " + name);
                var values = call.Elements("params").Elements("param").Select(p => p.Element("value")).ToArray();
                var parameters = method.GetParameters();
                if (values.Length != parameters.Length)
                    throw new XmlRpcFaultException(-32602, "Wrong number of parameters for " + name);
                var args = parameters.Select((p, i) => FromXml(values[i], p.ParameterType)).ToArray();
                var result = method.Invoke(this, args);
                answer = new XElement("params", new XElement("param", ToXml(result)));
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException && ex.InnerException != null)
                    ex = ex.InnerException;
                var fault = ex as XmlRpcFaultException ?? new XmlRpcFaultException(0, ex.Message);
                answer = new XElement("fault", ToXml(new Fault { faultCode = fault.FaultCode, faultString = fault.FaultString }));
            }
            context.Response.ContentType = "text/xml";
            context.Response.Write(new XDeclaration("1.0", "utf-8", null) + new XElement("methodResponse", answer).ToString(SaveOptions.DisableFormatting));
        }

        class Fault
        {
            public int faultCode;
            public string faultString;
        }

        /// <summary>
        /// Only strings, ints, bools, DateTimes, byte arrays, sequences and public-field structs
        /// are written. A double, which the library writes as &lt;double&gt;, falls to the struct
        /// branch here.
        /// </summary>
        static XElement ToXml(object value)
        {
            XElement typed;
            if (value is string)
                typed = new XElement("string", value);
            else if (value is int)
                typed = new XElement("i4", value);
            else if (value is bool)
                typed = new XElement("boolean", (bool)value ? "1" : "0");
            else if (value is DateTime)
                typed = new XElement("dateTime.iso8601", ((DateTime)value).ToString("yyyyMMdd'T'HH:mm:ss", CultureInfo.InvariantCulture));
            else if (value is byte[])
                typed = new XElement("base64", Convert.ToBase64String((byte[])value));
            else if (value is IEnumerable)
                typed = new XElement("array", new XElement("data", ((IEnumerable)value).Cast<object>().Select(ToXml)));
            else
                typed = new XElement("struct", value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => f.GetValue(value) != null)
                    .Select(f => new XElement("member", new XElement("name", f.Name), ToXml(f.GetValue(value)))));
            return new XElement("value", typed);
        }

        static object FromXml(XElement value, Type type)
        {
            var typed = value.Elements().FirstOrDefault();
            var text = typed == null ? value.Value : typed.Value;
            if (type == typeof(string))
                return text;
            if (type == typeof(int))
                return int.Parse(text.Trim(), CultureInfo.InvariantCulture);
            if (type == typeof(bool))
                return text.Trim() == "1" || text.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
            if (type == typeof(DateTime))
                return DateTime.ParseExact(text.Trim().Replace("-", ""), new[] { "yyyyMMdd'T'HH:mm:ss", "yyyyMMdd'T'HH:mm:ssZ", "yyyyMMdd'T'HH:mm:ssK" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None);
            if (type == typeof(byte[]))
                return Convert.FromBase64String(text.Trim());
            if (type.IsArray)
            {
                var items = typed.Elements("data").Elements("value").Select(v => FromXml(v, type.GetElementType())).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            var result = Activator.CreateInstance(type);
            foreach (var member in typed.Elements("member"))
            {
                var field = type.GetField(((string)member.Element("name") ?? "").Trim(), BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                    field.SetValue(result, FromXml(member.Element("value"), field.FieldType));
            }
            return result;
        }
    }
}
