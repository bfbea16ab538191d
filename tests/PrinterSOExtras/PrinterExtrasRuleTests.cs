using System;
using System.Linq;
using System.Text;
using DorteTor.PointOfService.PosPrinterSO;
using Microsoft.PointOfService;
using ResponseObject;
using SharedObject;
using Tests.PrinterSO;
using Xunit;

namespace Tests.PrinterSOExtras
{
    /// <summary>The rules the barcode, rotation and firmware jobs rest on, on the real SO without a controller.</summary>
    [Collection("WorkingDirectory")]
    public class PrinterExtrasRuleTests
    {
        private static string Bytes(SENDTOKEN token)
        {
            ((RJDevice)token.pObject).ESCCreate(token);
            return string.Concat(token.TokenList.AsEnumerable().Reverse().Where(t => t.lDataLen > 0)
                .Select(t => BitConverter.ToString(t.pData, 0, (int)t.lDataLen) + "-"));
        }

        private static SENDTOKEN BarCode(PosPrinterService so, int symbology, string data, int align, int width, int rotation, out int error)
        {
            // GetBarCodeData as ESCtoBarCodeToken calls it: module/bar height 80 dots, HRI below, a 576-dot line
            return so.m_pRj.GetBarCodeData(Encoding.ASCII.GetBytes(data), data.Length, 2, symbology, align, 80, width, 3, rotation, 576, 576, out error, false, 30);
        }

        [Fact]
        public void BarCodeDataAndWidthAreChecked()
        {
            var so = (PosPrinterService)PrinterJobTests.Create("rules-barcode");
            so.Open();
            int error;
            Assert.Null(BarCode(so, 5, "123456789", -2, 300, 1, out error));      // ITF takes digit pairs
            Assert.Equal(2, error);
            Assert.Null(BarCode(so, 2, "49012345678", -2, 300, 1, out error));    // JAN13 takes 12 or 13 digits
            // the widest bars that fit: narrow 3 dots (243 dots); none fit 60 dots: narrow 2 (337 dots) all the same,
            // unless that is wider than the line (657 dots)
            string itf = Bytes(BarCode(so, 5, "12345678", -3, 300, 1, out error));
            Assert.Contains("1B-61-01-1D-68-50-1D-48-02-", itf);                   // centred, 80 dots high, HRI below
            Assert.Contains("1D-77-03-1D-6B-46-08-31-32-33-34-35-36-37-38-", itf); // narrow 3, GS k ITF
            Assert.Contains("1D-77-02-", Bytes(BarCode(so, 5, "12345678901234567890", -2, 60, 1, out error)));
            Assert.Null(BarCode(so, 5, "1234567890123456789012345678901234567890", -2, 300, 1, out error));
            Assert.Null(BarCode(so, 5, "12345678", 500, 300, 1, out error));      // a position that pushes it past the line
            so.Close();
        }

        [Fact]
        public void RotatedBarCodesAreFramedInPageMode()
        {
            var so = (PosPrinterService)PrinterJobTests.Create("rules-rotate");
            so.Open();
            int error;
            string right = Bytes(BarCode(so, 5, "12345678", -2, 300, 3, out error));
            // page mode, direction 3, an area of the line width by twice the symbol width; after the symbol a feed and FF
            Assert.StartsWith("1B-4C-1B-54-03-1B-57-00-00-00-00-40-02-", right);
            Assert.Matches("1D-6B-46-08-(3.-){8}(1B-4A-..-)+0C-", right);
            Assert.StartsWith("1B-4C-1B-54-01-", Bytes(BarCode(so, 5, "12345678", -2, 300, 2, out error)));
            string upsideDown = Bytes(BarCode(so, 5, "12345678", -2, 300, 4, out error));
            Assert.StartsWith("1B-7B-01-1B-61-00-", upsideDown);
            Assert.Contains("1B-7B-00-", upsideDown);
            so.Close();
        }

        [Fact]
        public void BarCodeEscapeAlignmentBecomesJustification()
        {
            var so = (PosPrinterService)PrinterJobTests.Create("rules-align");
            so.Open();
            // PrintBarCode's alignments -1 left, -2 centre, -3 right and a position in dots
            foreach (var align in new[] { Tuple.Create("-1", "1B-61-00-"), Tuple.Create("-2", "1B-61-01-"), Tuple.Create("-3", "1B-61-02-"), Tuple.Create("40", "1D-4C-28-00-") })
            {
                string escape = "s106h80w300a" + align.Item1 + "t-13d12345678e";
                SENDTOKEN token = so.m_pRj.ConvertStringToSendToken(PrinterStation.Receipt, Encoding.ASCII.GetBytes("\u001b|" + escape.Length + "R" + escape), so.m_pRj.ESCCallBack, so.m_pRj, 0, false);
                Assert.Contains(align.Item2 + "1D-68-50-", Bytes(token));
            }
            so.Close();
        }

        [Fact]
        public void FirmwareVersionsCompareByTheFileName()
        {
            var so = (PosPrinterService)PrinterJobTests.Create("rules-firmware");
            so.Open();
            AsyncOutputMonitor aom = AsyncOutputMonitor.Instance("rules-firmware");
            aom.Receive(new Response { Api = Response.ResponseApi.API_IS_POWER, ApiResponse = true });
            // 1 newer, 2 same, 3 older (by the first four digits), 5 same first four but other last two
            foreach (var file in new[] { Tuple.Create("rm202501_update.bin", 1), Tuple.Create("rm202405_update.bin", 2), Tuple.Create("rm202312_update.bin", 3), Tuple.Create("rm202407_update.bin", 5) })
            {
                aom.Receive(new Response { Api = Response.ResponseApi.API_READ, ApiResponse = true, ReceiveTelegram = new Telegram(Encoding.ASCII.GetBytes("\u0037\u0060Firmware Version(202405)\0")) });
                Assert.Equal(file.Item2, so.DoFwVersionCheck(file.Item1));
            }
            Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => so.DoFwVersionCheck("rm12345_update.bin")).ErrorCode);
            so.Close();
        }
    }
}
