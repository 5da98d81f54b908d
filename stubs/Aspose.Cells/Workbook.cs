// 替身：Aspose.Cells 的 Workbook（本项目只调用到的成员），文件读写交给 NPOI
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    public class Workbook
    {
        internal readonly IWorkbook mBook;

        // 新建工作簿，含一个工作表
        public Workbook()
        {
            mBook = new XSSFWorkbook();
            mBook.CreateSheet("Sheet1");
            Worksheets = new Worksheets(mBook);
        }

        // 打开文件，文件不存在或不可读时抛出异常
        public Workbook(string fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                mBook = new XSSFWorkbook(fs);
            }
            FileName = fileName;
            Worksheets = new Worksheets(mBook);
        }

        public string FileName { get; private set; }

        public Worksheets Worksheets { get; private set; }

        public void Save(string fileName)
        {
            using (FileStream fs = File.Create(fileName))
            {
                // This stub always writes xlsx, whatever the file name's extension, unlike
                // Aspose.Cells, whose Save picks the format from the extension.
                mBook.Write(fs, false);
            }
            FileName = fileName;
        }
    }

    public class Worksheets
    {
        private readonly IWorkbook mBook;

        internal Worksheets(IWorkbook book)
        {
            mBook = book;
        }

        public Worksheet this[int index]
        {
            get { return new Worksheet(mBook.GetSheetAt(index)); }
        }
    }

    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Cells = new Cells(sheet);
        }

        public Cells Cells { get; private set; }
    }
}
