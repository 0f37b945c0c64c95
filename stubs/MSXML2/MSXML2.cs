// Stand-in for the MSXML 3.0 COM library (interop namespace MSXML2), which exists only on
// Windows. It carries just the members RSSConnect calls and does their work over System.Xml
// and System.Net: loading a file or an http URL, saving, XPath selection, attribute reading,
// XSLT transforms and a plain HTTP GET.
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Xsl;

namespace MSXML2
{
    public interface IXMLDOMParseError
    {
        string reason { get; }
    }

    public interface IXMLDOMNode
    {
        string text { get; }
        IXMLDOMNamedNodeMap attributes { get; }
    }

    public interface IXMLDOMNamedNodeMap
    {
        IXMLDOMNode get_item(int index);
        IXMLDOMNode getNamedItem(string name);
    }

    public interface IXMLDOMNodeList
    {
        int length { get; }
        IXMLDOMNode nextNode();
    }

    /// <summary>
    /// A free-threaded MSXML 3.0 document. load returns false and fills parseError instead of
    /// throwing.
    /// </summary>
    public class DOMDocument30Class : IXMLDOMParseError
    {
        public bool async = true;
        public bool validateOnParse = true;
        public bool resolveExternals = true;

        private XmlDocument document = new XmlDocument();
        private string lastError = "";

        public IXMLDOMParseError parseError
        {
            get { return this; }
        }

        string IXMLDOMParseError.reason
        {
            get { return lastError; }
        }

        /// <summary>
        /// Second-level properties such as ServerHTTPRequest only choose how MSXML fetches a
        /// URL; this document always fetches with HttpWebRequest.
        /// </summary>
        public void setProperty(string name, object value)
        {
        }

        public bool load(object source)
        {
            lastError = "";
            XmlDocument loaded = new XmlDocument();
            if(!resolveExternals)
                loaded.XmlResolver = null;
            try
            {
                string location = Convert.ToString(source);
                if(location.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                    location.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using(WebResponse response = WebRequest.Create(location).GetResponse())
                    using(Stream stream = response.GetResponseStream())
                    {
                        loaded.Load(stream);
                    }
                }
                else
                {
                    loaded.Load(location);
                }
                document = loaded;
                return true;
            }
            catch(Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
        }

        public void save(object destination)
        {
            document.Save(Convert.ToString(destination));
        }

        public IXMLDOMNodeList selectNodes(string queryString)
        {
            return new NodeList(document.SelectNodes(queryString));
        }

        /// <summary>
        /// Applies the stylesheet document to this document and returns the output as text.
        /// </summary>
        public string transformNode(DOMDocument30Class stylesheet)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(stylesheet.document);
            StringWriter output = new StringWriter();
            transform.Transform(document, null, output);
            return output.ToString();
        }
    }

    internal class NodeList : IXMLDOMNodeList
    {
        private XmlNodeList nodes;
        private int position;

        public NodeList(XmlNodeList nodes)
        {
            this.nodes = nodes;
        }

        public int length
        {
            get { return nodes.Count; }
        }

        /// <summary>
        /// Returns the next node of the list, or null past its end.
        /// </summary>
        public IXMLDOMNode nextNode()
        {
            if(position >= nodes.Count)
                return null;
            return new Node(nodes[position++]);
        }
    }

    internal class Node : IXMLDOMNode, IXMLDOMNamedNodeMap
    {
        private XmlNode node;

        public Node(XmlNode node)
        {
            this.node = node;
        }

        public string text
        {
            get { return node.InnerText; }
        }

        public IXMLDOMNamedNodeMap attributes
        {
            get { return node.Attributes == null ? null : this; }
        }

        public IXMLDOMNode get_item(int index)
        {
            return index < node.Attributes.Count ? new Node(node.Attributes[index]) : null;
        }

        public IXMLDOMNode getNamedItem(string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            return attribute == null ? null : new Node(attribute);
        }
    }

    /// <summary>
    /// XMLHTTP 3.0 request: open then send fetch the URL synchronously.
    /// </summary>
    public class XMLHTTP30Class
    {
        private HttpWebRequest request;
        private int statusCode;
        private string text = "";

        public void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword)
        {
            request = (HttpWebRequest)WebRequest.Create(bstrUrl);
            request.Method = bstrMethod;
        }

        public void send(object varBody)
        {
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch(WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if(response == null)
                    throw;
            }
            using(response)
            using(StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                statusCode = (int)response.StatusCode;
                text = reader.ReadToEnd();
            }
        }

        public int status
        {
            get { return statusCode; }
        }

        public string responseText
        {
            get { return text; }
        }
    }
}
