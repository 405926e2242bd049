/*
 * Base component for XML load and save. Subclasses set the file name in Init, read the document in
 * Parsing and build it in Recoding, while this class handles streams, paths and completion
 * callbacks.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class BiXml : MonoBehaviour
{	
	public delegate void onXmlLoadingComplete(string filename);
	public delegate void onXmlSaveingComplete(string fileanme);

	protected string _fileName = string.Empty;

	public onXmlLoadingComplete _delegateXMLLoadingComplete = null;
	public onXmlSaveingComplete _delegateXMLSavingComplete = null;

	void Awake()
	{
		Init();
	}

	string GetPath()
	{
		string path = "";

		path = Application.dataPath + "/XMLData/";
		return path;
	}

	protected void LoadXML()
	{
	}

	/// <summary>
	/// The loading callback fires after Parsing, and also when data is null, so listeners hear of
	/// completion even when nothing was read. A null XmlResolver stops external resources from
	/// being fetched.
	/// </summary>
	public void LoadXML(byte[] data)
	{
		if (data == null)
		{
			if (_delegateXMLLoadingComplete != null)
				_delegateXMLLoadingComplete(_fileName);

			return;
		}

		MemoryStream stream = new MemoryStream(data);

		XmlDocument document = new XmlDocument();
		document.XmlResolver = null;
		document.Load(stream);
		Parsing(document);

		if (_delegateXMLLoadingComplete != null)
			_delegateXMLLoadingComplete(_fileName);
		
		stream.Close();
		stream.Dispose();
	}

	/// <summary>
	/// A download error or an empty body reports completion without parsing.
	/// </summary>
	public void LoadXML(WWW www)
	{
		if (www.error != null)
		{
			if (_delegateXMLLoadingComplete != null)
				_delegateXMLLoadingComplete(_fileName);

			return;
		}

		if (www.bytes.Length == 0)
		{
			if (_delegateXMLLoadingComplete != null)
				_delegateXMLLoadingComplete(_fileName);

			return;
		}

		LoadXML(www.bytes);
		www.Dispose();
	}

	/// <summary>
	/// The saving callback fires before the file is written. The file goes to
	/// Application.dataPath/XMLData/&lt;_fileName&gt;.xml, and its folder is created first.
	/// </summary>
	public void SaveXML()
	{
		XmlDocument document = new XmlDocument();
		document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", "yes"));
		Recoding(document);

		if (_delegateXMLSavingComplete != null)
			_delegateXMLSavingComplete(_fileName);

		string path = GetPath() + _fileName + ".xml";
		BiUtil.CreateFolder(BiString.ParsingPath(path));
		document.Save(path);
	}

	/// <summary>
	/// Returns an empty string when the attribute is absent.
	/// </summary>
	protected string GetAttributeValue(XmlNode node, string key)
	{
		if (node.Attributes[key] != null)
			return node.Attributes[key].Value;

		return string.Empty;
	}

	protected virtual void Init()
	{
	}

	protected virtual void Parsing(XmlDocument xmlDoc)
	{
	}

	protected virtual void Recoding(XmlDocument xmlDoc)
	{
	}
}
