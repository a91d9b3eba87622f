/*
 * A settings base tagged with its export mode, plus a list that the XmlSerializer can write and
 * read, holding DB and Excel parameter objects.
 */
using System.Collections;
using System.Xml.Serialization;

namespace CommonLib.Export
{
    public class ExportParameters
    {
        public ExportWorker.ExportMode ExportType;

        public ExportParameters()
        {
        }
    }

    public class ExportParametersArray
    {
        [XmlArrayItem(typeof(DBExportParameters)), XmlArrayItem(typeof(ExcelExportParameters))]
        public ArrayList ExportParamCollection = new ArrayList();
    }
}
