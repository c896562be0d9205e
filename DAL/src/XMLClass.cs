/*
 * Reads and writes the text of elements, looked up by tag name, in an XML file whose path is taken
 * relative to the process's current directory. Each call loads the whole document again, and
 * WriteXML saves it back, so no state is kept between calls except FileName. Errors such as a
 * missing file or malformed XML are logged rather than thrown.
 */
using System;
using System.Xml;

namespace DAL
{
    public static class XMLClass
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public static string FileName = "Config.XML";

        /// <summary>
        /// 写XML
        /// </summary>
        /// <param name="SectionName">节名</param>
        /// <param name="SectionValue">节值</param>
        public static void WriteXML(string SectionName, string SectionValue)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched when the document
                // loads.
                doc.XmlResolver = null;
                doc.Load(FileName);
                XmlNodeList varNodeList = doc.GetElementsByTagName(SectionName);  //SectionName:Provider
                // Every element with this tag, at any depth, gets the new text, not only the first
                // one.
                for (Int32 n = 0; n < varNodeList.Count; n++)
                {
                    if (varNodeList[n].Name.Equals(SectionName))
                    {
                        varNodeList[n].InnerText = SectionValue;
                    }
                }
                // The document is saved even if no element matched, which rewrites the file with
                // its content unchanged.
                doc.Save(FileName);
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.Message);
            }
            finally
            {
            }
        }


        /// <summary>
        /// 读XML
        /// </summary>
        /// <param name="SectionName"></param>
        /// <returns></returns>
        public static string ReadXML(string SectionName)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(FileName);
                XmlNodeList varNodeList = doc.GetElementsByTagName(SectionName);  //SectionName:Provider
                for (Int32 n = 0; n < varNodeList.Count; n++)
                {
                    if (varNodeList[n].Name.Equals(SectionName))
                    {
                        // Returns the text of the first match in document order; later elements
                        // with the same tag are ignored.
                        return varNodeList[n].InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.Message);
            }
            // An empty string means either that no element had this tag or that loading failed,
            // and callers cannot tell the two apart.
            return "";
        }
    }
}
