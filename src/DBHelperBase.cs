/*
 * Abstract base for feed storage backends. Subclasses supply connection testing, searching,
 * indexing and record insertion. ExportFeedToDB loads the feed's XML and registers four namespace
 * prefixes. It then counts the item elements and passes an iterator over them to InsertRecords.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Data;

namespace RSSConnect
{
	/// <summary>
	/// Essentially an interface for feed DataBase abstractions
	/// </summary>
	public abstract class DBHelperBase
	{
		protected string connectionString;
		protected string lastError = "";

		protected DBHelperBase()
		{
		}

		public abstract bool TestConnection();
		public abstract DataSet Search(string searchCriteria, searchTypeEnum searchType);
		public abstract int IndexDB();
		protected abstract int InsertRecords(XPathNodeIterator feedIter, XmlNamespaceManager nsManager);

		public string ConnectionString
		{
			get {return connectionString;}
			set 
			{
				if (value != connectionString)
				{
					connectionString = value;
				}
			}
		}

		public string LastError
		{
			get {return lastError;}
			set 
			{
				if (value != lastError)
				{
					lastError = value;
				}
			}
		}
				
		/// <summary>
		/// Returns two entries: index 0 is the item count and index 1 is what InsertRecords
		/// returns. Any failure is logged and leaves the unset entries at 0, so a load error yields
		/// {0,0}.
		/// </summary>
		public int[] ExportFeedToDB(string feedSource)
		{
			int[] newFeedInfo = new int[2] {0,0};
			try
			{

				//Load the feed into an XPNav
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(feedSource);			
				XPathNavigator xmlNav = xmlDoc.CreateNavigator();
			
				//Create namespaces in it
				XmlNamespaceManager xmlNSManager = new XmlNamespaceManager(xmlNav.NameTable);
				xmlNSManager.AddNamespace("content", "http://purl.org/rss/1.0/modules/content/");
				xmlNSManager.AddNamespace("xhtml", "http://www.w3.org/1999/xhtml");
				xmlNSManager.AddNamespace("slash", "http://purl.org/rss/1.0/modules/slash/");
				xmlNSManager.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");			
				try
				{
					// A failed count is logged on its own, so the insertion below still runs.
					newFeedInfo[0] = Convert.ToInt32(xmlNav.Evaluate("count(//item)"));
					DebugLog.Instance.DEBUG1(newFeedInfo[0].ToString() + " items found!");
				}
				catch (Exception exp)
				{
					DebugLog.Instance.REPORT(exp);
				}

				XPathNodeIterator feedNodes = xmlNav.Select("//item");
				newFeedInfo[1] = InsertRecords(feedNodes, xmlNSManager);
			}
			catch (Exception exp)
			{
				DebugLog.Instance.REPORT(exp);
			}
			return newFeedInfo;
		}
	}
}
