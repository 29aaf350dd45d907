using System.IO;
using System.Text;
using System.Xml;
using System;
using System.Xml.Serialization;

namespace MECore.Data
{
  /// <summary>
  /// Rewrites an XML string as one unindented line with no declaration.
  /// </summary>
  internal class PostXMLFormatter
  {
    /// <summary>
    /// Format the end result
    /// </summary>
    /// <param name="xml"></param>
    /// <returns></returns>
    public static string Format(string xml)
    {

      string strFormatted = string.Empty;
      StreamReader reader = null;

      try
      {
        //Now get my text
        var doc = new XmlDocument();
        // No resolver, so external entities and DTDs are not fetched while loading.
        doc.XmlResolver = null;
        doc.LoadXml(xml);

        // set up memory stream
        var sw = new MemoryStream();
        reader = new StreamReader(sw);

        // ConformanceLevel.Fragment lets content with several top-level nodes be written; with
        // empty IndentChars and NewLineChars the output has no line breaks.
        var xw = XmlWriter.Create(sw, new XmlWriterSettings
        {
          Encoding = System.Text.Encoding.UTF8,
          OmitXmlDeclaration = true, // no <xml> header
          ConformanceLevel = ConformanceLevel.Fragment,  // allow not one root element
          Indent = true,
          IndentChars = string.Empty,
          NewLineOnAttributes = false,
          NewLineHandling = NewLineHandling.Replace,
          NewLineChars = string.Empty
        });
        using (xw)
        {
          // Content only, so the XML declaration of the input is not copied.
          doc.WriteContentTo(xw);
          xw.Flush();

          // we rewind stream and output the converted result
          sw.Position = 0;
          // The reader wraps the same stream, so it sees the bytes once Position is reset to zero.
          strFormatted = reader.ReadToEnd();
        }
        reader.Dispose();
      }
      catch (XmlException e)
      {
        // Input that is not well-formed gives this message text, not the input.
        return "Unformatted Xml version." + System.Environment.NewLine + e.Message;
      }
      catch (Exception)
      {
      }
      finally
      {
        // Any other exception leaves an empty string as the result.
        if (reader != null)
          reader.Dispose();
      }

      //Return the end result
      return strFormatted;
    }
  }
}
