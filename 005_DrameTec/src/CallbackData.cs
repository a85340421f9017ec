/*
 * Turns an XML callback request read from a stream into an event name and a table of named
 * parameter values, where each value is null, a CDATA string, or a CallbackCollection built
 * recursively by createCollectionFromXML. If the XML cannot be parsed, the event is "FakeEvent"
 * and there are no values. Parsable XML that lacks a proper event name, or that repeats a
 * parameter name, throws.
 */
namespace DrameTec
{
	using System;
	using System.Xml;
	using System.Collections;
	using System.IO;

	internal class CallbackData
	{
		private Hashtable _values = new Hashtable();
		private string _event;

		public CallbackData(System.IO.Stream inputStream)
		{
			XmlDocument dataXML = new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the request are not
			// fetched.
			dataXML.XmlResolver = null;
			_values.Clear();

			//** if the XML does not make sense, the thrown exception is only
			//   a fake event, that would not change anything on the page.
			try
			{
				dataXML.Load(inputStream);
			}
			catch (Exception)
			{
				this._event = "FakeEvent";
				return;
			}

			XmlNodeList nodes = dataXML.GetElementsByTagName("ob_post");
			// The event name is accepted only when it is the first attribute of the first ob_post
			// element and that attribute is named eventname.
			if (nodes.Count > 0 && nodes.Item(0).Attributes.Count > 0 && nodes.Item(0).Attributes.Item(0).Name == "eventname")
				this._event = nodes.Item(0).Attributes.Item(0).Value;
			else throw new Exception("Invalid Callback request! No method name found.");

			nodes = dataXML.GetElementsByTagName("param");
			for (int i=0; i<nodes.Count;i++)
			{
				string name = nodes[i].Attributes["name"].Value;
				object value = null;
				if (nodes[i].HasChildNodes)
				{
					if (nodes[i].Attributes["isnull"] != null)
						value = null;
					else
						if (nodes[i].FirstChild.NodeType == XmlNodeType.CDATA)
							value = nodes[i].FirstChild.InnerText;
						else
							value = createCollectionFromXML(nodes[i].FirstChild);
				}

				try
				{
					// Hashtable.Add throws on an existing key, so a second param with the same
					// name ends up in the catch below.
					_values.Add(name, value);
				}
				catch
				{
					throw new Exception("Invalid Callback request! Duplicate parameters found (" + nodes[i].Attributes[0].Value + ")!");
				}
			}
		}

		private CallbackCollection createCollectionFromXML(XmlNode element)
		{
            CallbackCollection CC = new CallbackCollection(false);
			if (element.ChildNodes.Count > 0)
			{
				// Only the first child decides whether the collection is keyed; if it has a name
				// attribute, every child is then read for one.
				CC = new CallbackCollection (element.FirstChild.Attributes["name"] != null);
				foreach (XmlNode node in element.ChildNodes)
				{
					object value = null;
					object name = null;

					if (CC.IsAssociative)
						name = node.Attributes["name"].Value;

					if (node.FirstChild != null)
					{
						if (node.FirstChild.NodeType == XmlNodeType.CDATA)
							value = node.FirstChild.InnerText;
						else
							value = createCollectionFromXML(node.FirstChild);
					}

					CC.Add(name, value);
				}
			}

			return CC;
		}

		public string Event
		{
			get { return _event; }
		}

		public Hashtable Values
		{
			get { return _values; }
		}
	}
}
