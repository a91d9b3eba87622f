/*
 * Excel export settings kept with a grid: where the header and data start, whether to open a new
 * or an existing workbook, and an optional template.
 */
namespace CommonLib.Export
{
    public class ExcelExportParameters:ExportParameters
    {
        public int HeaderRowCount = 1;
        public bool PrintHeader = true;
        public bool NewExcel = true;
        public string TemplateFile="";
        public bool UseTemplateFile;
        public string WBName="Книга1";
        public string WSName="Лист1";
        public int StartRow=1;
        public int StartColumn=1;

        public int PrevRowCount=0;


    }
}
