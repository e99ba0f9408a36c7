/*
 * Stores the auto-save settings as a single AutoSaveSetting root element whose BackupFile,
 * Interval and FileCount attributes hold the flag, the minutes and the file count. A failure to
 * load or save the file gives false instead of an exception. The write side uses ToString forms
 * that the Convert calls on the read side parse back.
 */
using System;
using System.Xml;

namespace MelsaNor
{
    public class AutoSaveSettingFileReadWriteKit
    {
        public static bool ReadMappingFile(string fileName, ref bool autoSave, ref double interval, ref int fileCount)
        {
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(fileName);
            }
            catch (Exception)
            {
                return false;
            }
            // The bare name matches only the root element, so a file whose root has another name
            // returns false.
            XmlElement element = xmlDocument.SelectSingleNode("AutoSaveSetting") as XmlElement;
            if (element == null)
            {
                return false;
            }
            // A missing or malformed attribute makes Convert throw, and that exception leaves this
            // method instead of returning false.
            autoSave = Convert.ToBoolean(element.GetAttribute("BackupFile"));
            interval = Convert.ToDouble(element.GetAttribute("Interval"));
            fileCount = Convert.ToInt32(element.GetAttribute("FileCount"));
            return true;
        }

        public static bool WriteMappingFile(string fileName, bool autoSave, double interval, int fileCount)
        {
            XmlDocument document = new XmlDocument();
            XmlNode newChild = document.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            newChild.InnerText = "version=\"1.0\" encoding=\"utf-8\"";
            document.AppendChild(newChild);
            XmlElement element = document.CreateElement("", "AutoSaveSetting", "");
            element.SetAttribute("BackupFile", autoSave.ToString());
            element.SetAttribute("Interval", interval.ToString());
            element.SetAttribute("FileCount", fileCount.ToString());
            document.AppendChild(element);
            try
            {
                // Save creates or overwrites the file; a missing folder or denied access returns
                // false.
                document.Save(fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
