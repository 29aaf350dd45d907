/*
 * An XmlTextWriter that leaves xsi:type attributes and the xmlns declaration named q1 out of its
 * output and passes every other attribute and text through to the base writer.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace MECore.Data
{
  internal class NoTypeXMLTextWriter : XmlTextWriter
  {
    public NoTypeXMLTextWriter(TextWriter w)
      : base(w)
    {
    }

    public NoTypeXMLTextWriter(Stream w, Encoding encoding)
      : base(w, encoding)
    {
    }

    public NoTypeXMLTextWriter(string filename, Encoding encoding)
      : base(filename, encoding)
    {
    }

    /// <summary>
    /// True while a dropped attribute is open: WriteString skips its value, WriteEndAttribute skips
    /// its close and then clears the flag, so the next attribute is written normally.
    /// </summary>
    bool skip;

        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            if (ns == "http://www.w3.org/2001/XMLSchema-instance" && localName == "type")
            {
                skip = true;
            }
            else if (ns == "http://www.w3.org/2000/xmlns/" && localName == "q1")
            {
                skip = true;
            }
            else
            {
                base.WriteStartAttribute(prefix, localName, ns);
            }
        }

    public override void WriteString(string text)
    {
      if (!skip)
        base.WriteString(text);
    }

    public override void WriteEndAttribute()
    {
      if (!skip)
        base.WriteEndAttribute();
      skip = false;
    }
  }
}
