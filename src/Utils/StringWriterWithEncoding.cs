/*
 * StringWriter reports UTF-16 by default. This override reports the given encoding instead, for
 * example so that an XmlWriter writing to it declares that encoding.
 */
using System.IO;
using System.Text;

namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// 自定制StringWriter，处理编码问题
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        private readonly Encoding myEncoding;

        public StringWriterWithEncoding(Encoding encoding)
        {
            myEncoding = encoding;
        }

        public override Encoding Encoding
        {
            get { return myEncoding; }
        }
    }
}
