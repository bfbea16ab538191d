/*
 * Runs the barcode, bitmap, logo, rotation, page-mode, DirectIO and firmware calls of the
 * PosPrinter SO through the ExtrasPrinter fixture. That fixture is EnabledPrinter with device path
 * 127.1 and the Func2DBarcode and FuncMultifont properties set. Each test makes SO calls and then
 * searches out.txt, where the printer process writes bytes as <XX>, barcodes and images as
 * bracketed tags, and image dots as rows of '#'. The fixture's out.txt keeps every earlier test's
 * output, so checks use Printed, or LastIndexOf to find the newest occurrence.
 */
using System.Drawing;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.PointOfService;
using Tests.PrinterSO;
using Xunit;

namespace Tests.PrinterSOExtras
{
    /// <summary>An enabled printer SO with its 2D barcodes and multi-font list switched on.</summary>
    public sealed class ExtrasPrinter : EnabledPrinter
    {
        /// <summary>
        /// Device path 127.1 instead of localhost; the two extra properties switch on the 2D
        /// barcodes and the multi-font list.
        /// </summary>
        public ExtrasPrinter() : base("127.1",
            "      <Property Name=\"Func2DBarcode\" Value=\"1\" />\n      <Property Name=\"FuncMultifont\" Value=\"1\" />\n") { }
    }

    /// <summary>
    /// Barcodes, bitmaps, rotated and page-mode printing, DirectIO and firmware through PosExplorer, the SO,
    /// its PrintController and the printer stand-in, which writes images as rows of '#' (4x8 dots a character).
    /// </summary>
    [Collection("WorkingDirectory")]
    public class PrinterExtrasJobTests : IClassFixture<ExtrasPrinter>
    {
        private readonly ExtrasPrinter p;

        public PrinterExtrasJobTests(ExtrasPrinter printer) { p = printer; }

        /// <summary>A 64x16 image whose left half is black.</summary>
        internal static Bitmap HalfBlack()
        {
            // At four by eight dots per character, 64x16 prints as two rows of 16 characters, each
            // eight '#' then eight spaces.
            var bmp = new Bitmap(64, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 32, 16);
            }
            return bmp;
        }

        [Fact]
        public void PrintBitmapAndPrintMemoryBitmap()
        {
            HalfBlack().Save(Path.Combine(p.Dir, "half.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
            // The file name is relative and resolves in p.Dir, the working directory.
            p.So.PrintBitmap(PrinterStation.Receipt, "half.bmp", -11, -2);   // its own size, centred
            Assert.True(p.Printed("<1B>a<01>[image 64x16]\n########        \n########        \n"));
            // At 128 pixels wide the image scales to 128x32: rows of 32 characters, 16 '#' then 16
            // spaces.
            p.So.PrintMemoryBitmap(PrinterStation.Receipt, HalfBlack(), 128, -3);   // twice as wide, right
            Assert.True(p.Printed("<1B>a<02>[image 128x32]\n################                \n"));
            // A missing file gives NoExist, not a generic failure.
            var missing = Assert.Throws<PosControlException>(() => p.So.PrintBitmap(PrinterStation.Receipt, "missing.bmp", -11, -2));
            Assert.Equal(ErrorCode.NoExist, missing.ErrorCode);
        }

        [Fact]
        public void SetBitmapAndSetLogoThenPrintThem()
        {
            HalfBlack().Save(Path.Combine(p.Dir, "stored.bmp"), System.Drawing.Imaging.ImageFormat.Bmp);
            p.So.SetBitmap(2, PrinterStation.Receipt, "stored.bmp", -11, -1);
            p.So.SetLogo(PrinterLogoLocation.Top, "\u001b|cATop logo\n");
            p.So.SetLogo(PrinterLogoLocation.Bottom, "Bottom logo\n");
            p.So.PrintNormal(PrinterStation.Receipt, "\u001b|tL\u001b|2Bbody\n\u001b|bL");
            // The bottom logo comes last, so once it is printed the whole job is in the file.
            Assert.True(p.Printed("Bottom logo\n"));
            string printed = p.Output;
            int top = printed.LastIndexOf("Top logo\n"), image = printed.LastIndexOf("[image 64x16]\n########"), body = printed.LastIndexOf("body\n");
            // top > 0 holds because the file already starts with earlier output.
            Assert.True(top > 0 && top < image && image < body && body < printed.LastIndexOf("Bottom logo\n"));
        }

        [Fact]
        public void PrintBarCodeOfEachSymbologyAndInPrintNormal()
        {
            p.So.PrintBarCode(PrinterStation.Receipt, "1234567890123456", BarCodeSymbology.Itf, 100, 300, -2, BarCodeTextPosition.Below);
            // The numeric symbologies are cast from ints; the expected tags below show how the
            // printer process names each one.
            p.So.PrintBarCode(PrinterStation.Receipt, "490123456789", (BarCodeSymbology)104, 80, 300, -1, BarCodeTextPosition.Below);
            p.So.PrintBarCode(PrinterStation.Receipt, "ABC123", (BarCodeSymbology)108, 80, 400, -1, BarCodeTextPosition.Below);
            p.So.PrintBarCode(PrinterStation.Receipt, "{BABC123", (BarCodeSymbology)110, 80, 400, -1, BarCodeTextPosition.Below);
            p.So.PrintBarCode(PrinterStation.Receipt, "PDF417 text", (BarCodeSymbology)201, 20, 400, -2, BarCodeTextPosition.Below);
            p.So.PrintBarCode(PrinterStation.Receipt, "https://example.com/", (BarCodeSymbology)204, 4, 300, -2, BarCodeTextPosition.Below);
            p.So.PrintBarCode(PrinterStation.Receipt, "DataMatrix text", (BarCodeSymbology)203, 4, 300, -2, BarCodeTextPosition.Below);
            // The escape sequence gives 13 digits, 4912345678904, but the output shows only
            // 491234567890; the last digit is dropped before sending.
            p.So.PrintNormal(PrinterStation.Receipt, "\u001b|33Rs104h80w300a-1t-13d4912345678904e");
            // The barcode from this last call is waited for; the earlier ones are then only
            // searched for.
            Assert.True(p.Printed("[barcode JAN13: 491234567890]\n"));   // the check digit is the printer's
            foreach (string printed in new[] { "[barcode ITF: 1234567890123456]", "[barcode JAN13: 490123456789]", "[barcode CODE39: ABC123]",
                "[barcode CODE128: {BABC123]", "[PDF417: PDF417 text]", "[QR Code: https://example.com/]", "[DataMatrix: DataMatrix text]" })
            {
                Assert.Contains(printed, p.Output);
            }
        }

        [Fact]
        public void RotatePrintRight90ThenNormalAndRotate180()
        {
            // Barcode in the flags makes the rotation cover barcodes too, which is why the barcode
            // ends up on the rotated page.
            p.So.RotatePrint(PrinterStation.Receipt, PrintRotation.Right90 | PrintRotation.Barcode);
            p.So.PrintNormal(PrinterStation.Receipt, "sideways\n");
            p.So.PrintBarCode(PrinterStation.Receipt, "12345678", BarCodeSymbology.Itf, 100, 400, -3, BarCodeTextPosition.Below);
            Thread.Sleep(300);
            Assert.DoesNotContain("sideways", p.Output);   // held until Normal
            p.So.RotatePrint(PrinterStation.Receipt, PrintRotation.Normal);
            // page mode (ESC L), direction 3 (ESC T), the text and the barcode, then FF prints the page
            Assert.True(p.Printed("<0C>"));
            // Cut at the newest page-mode start, so matches from earlier tests do not count.
            string page = p.Output.Substring(p.Output.LastIndexOf("<1B>L<1B>T<03>"));
            Assert.True(page.IndexOf("sideways") < page.IndexOf("[barcode ITF: 12345678]") && page.IndexOf("[barcode ITF: 12345678]") < page.IndexOf("<0C>"));
            p.So.RotatePrint(PrinterStation.Receipt, PrintRotation.Rotate180);
            p.So.PrintNormal(PrinterStation.Receipt, "upside down\n");
            p.So.RotatePrint(PrinterStation.Receipt, PrintRotation.Normal);
            Assert.True(p.Printed("upside down\n"));
            // ESC { 1, upside-down printing, shows the 180-degree rotation went out.
            Assert.Contains("<1B>{<01>", p.Output);
        }

        [Fact]
        public void PageModePrintWithAreaDirectionPositionsAndClear()
        {
            // The area and later direction and positions are set around entering page mode, and
            // each shows up as its own command on the page.
            p.So.PageModePrintArea = new Rectangle(0, 0, 400, 300);
            p.So.PageModePrint(PageModePrintControl.PageMode);
            p.So.PageModePrintDirection = PageModePrintDirection.LeftToRight;
            p.So.PageModeHorizontalPosition = 50;
            p.So.PageModeVerticalPosition = 40;
            p.So.PrintNormal(PrinterStation.Receipt, "cleared\n");
            p.So.ClearPrintArea();
            p.So.PrintNormal(PrinterStation.Receipt, "on the page\n");
            p.So.PageModePrint(PageModePrintControl.Normal);
            Assert.True(p.Printed("<0C>"));
            string page = p.Output.Substring(p.Output.LastIndexOf("<1B>L"));
            // page mode (ESC L) with its area (ESC W), direction (ESC T) and positions (ESC $, GS $); CAN clears, FF prints
            int[] at = { page.IndexOf("<1B>W"), page.IndexOf("<1B>T"), page.IndexOf("<1B>$2"), page.IndexOf("cleared"), page.IndexOf("<18>"), page.IndexOf("on the page"), page.IndexOf("<0C>") };
            // The indexes must already be in ascending order, so every command comes in the listed
            // order.
            Assert.Equal(at.OrderBy(i => i), at);
            // Needed on its own, because a missing first item (-1) would still sort first.
            Assert.DoesNotContain(-1, at);
        }

        [Fact]
        public void DirectIOSendsCommandsAndSetsBarcodeParameters()
        {
            // Data 0 from both forms of DirectIO 0 and 5; the two underline commands must reach
            // the printer in order.
            Assert.Equal(0, p.So.DirectIO(5, 0, "1B2D01").Data);            // hex: underline on
            Assert.Equal(0, p.So.DirectIO(0, 0, "&H1B&H2D&H00").Data);       // binary: underline off
            Assert.True(p.Printed("<1B>-<01><1B>-"));
            p.So.DirectIO(20, 3, null);                                     // QR error correction level H
            // Command 21 reads back the level that command 20 set.
            Assert.Equal(3, p.So.DirectIO(21, 0, null).Data);
            Assert.Equal(0, p.So.DirectIO(100, 0, "Arial,Courier").Data);  // the typeface list
            Assert.Equal(new[] { "Arial", "Courier" }, p.So.FontTypefaceList);
        }

        [Fact]
        public void CompareFirmwareVersionAndUpdateFirmware()
        {
            // a firmware image of the printer stand-in: version 200101, then the body
            string file = Path.Combine(p.Dir, "rm200101_update.bin");
            // The 200000 from the eight-digit length field, "00200000", matches the body that
            // follows it.
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes("FWUPDATE200101" + 200000.ToString("D8") + new string('x', 200000)));
            // Newer before the update and Same after it show the printer now reports the file's
            // version.
            Assert.Equal(CompareFirmwareResult.Newer, p.So.CompareFirmwareVersion(file));
            p.So.UpdateFirmware(file);
            // progress 2100..2190, the printer restarts (power off and on), then complete (2200)
            Assert.True(p.WaitStatus(2004));
            // WaitStatus drops the progress statuses between the restart and completion.
            Assert.True(p.WaitStatus(2200));
            Assert.Equal(CompareFirmwareResult.Same, p.So.CompareFirmwareVersion(file));
        }
    }
}
