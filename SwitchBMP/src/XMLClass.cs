/*
 * Reads and writes element text in Config.XML, which is found relative to the current working
 * directory. Both methods load the whole file on each call and report errors only through
 * Log.WriteLog.
 */
using System;

namespace SwitchBMP
{
    public static class XMLClass
    {
        public static string FileName = "Config.XML";
        /// <summary>
        /// 写入XML
        /// </summary>
        public static void WriteXML(string SectionName, string SectionValue)
        {
            try
            {
                System.Xml.XmlDocument myXmlDocument = new System.Xml.XmlDocument();
                // No resolver is set, so external references such as a DTD are not fetched while
                // loading.
                myXmlDocument.XmlResolver = null;
                myXmlDocument.Load(FileName);
                System.Xml.XmlNodeList NodeList = myXmlDocument.GetElementsByTagName(SectionName);
                for (int i = 0; i < NodeList.Count; i++)
                {
                    if (NodeList[i].Name.Equals(SectionName))
                    {
                        // Every element with this tag gets the value; if none exists, nothing is
                        // added.
                        NodeList[i].InnerText = SectionValue;
                    }
                }
                myXmlDocument.Save(FileName);
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.Message);
            }
        }

        public static string ReadXML(string SectionName)
        {
            try
            {
                System.Xml.XmlDocument myXmlDocument = new System.Xml.XmlDocument();
                myXmlDocument.XmlResolver = null;
                myXmlDocument.Load(FileName);
                System.Xml.XmlNodeList NodeList = myXmlDocument.GetElementsByTagName(SectionName);
                for (int i = 0; i < NodeList.Count; i++)
                {
                    if (NodeList[i].Name.Equals(SectionName))
                    {
                        // Only the first match is returned; "" means there is no such element, the
                        // file could not be read, or the element is empty.
                        return NodeList[i].InnerText;
                    }
                }
            }
            catch (Exception ex)
            {
                
                Log.WriteLog(ex.Message);
            }
            return "";
        }
    }
}
