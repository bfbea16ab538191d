using System.Linq;
using System.Text;
using DorteTor.PointOfService.PosPrinterSO;
using Microsoft.PointOfService;
using ResponseObject;
using SharedObject;
using Xunit;

namespace Tests.PrinterSO
{
    /// <summary>The rules the printing jobs rest on, run on the real service object without a controller.</summary>
    [Collection("WorkingDirectory")]
    public class PrinterRuleTests
    {
        [Fact]
        public void EscapeSequencesBecomeTokensInPrintOrder()
        {
            // An empty DataCompress (no compression) leaves Open alone.
            var so = (PosPrinterService)PrinterJobTests.Create("rules-tokens", "      <Property Name=\"DataCompress\" Value=\"\" />\n");
            so.Open();
            SENDTOKEN token = so.m_pRj.ConvertStringToSendToken(PrinterStation.Receipt, Encoding.ASCII.GetBytes("AB\u001b|bCCD\u001b|N\u001b|cA\u001b|4CE\u001b|3lF\n"), so.m_pRj.ESCCallBack, so.m_pRj, 0, false);
            // The text tokens are put at the head of the list, so the list is newest first.
            var printed = token.TokenList.AsEnumerable().Reverse().SkipWhile(t => t.Token != M_TK.DATA)
                .Select(t => t.Token == M_TK.DATA ? Encoding.ASCII.GetString(t.pData, 0, (int)t.lDataLen) : t.Token.ToString());
            Assert.Equal(new[] { "AB", "104", "CD", "115", "114", "113", "E", "122", "157" }, printed);
            so.Close();
        }

        [Fact]
        public void PowerOnSettingFollowsBlackMarkCheck()
        {
            var so = (PosPrinterService)PrinterJobTests.Create("rules-setting", "      <Property Name=\"PrinterName\" Value=\"FP2200\" />\n");
            so.Open();
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var args = new object[] { typeof(PosPrinterService).GetField("inf", flags).GetValue(so), new byte[512], 0, false };
            typeof(PosPrinterService).GetMethod("MakePrinterSettingData_FP1000", flags).Invoke(so, args);
            // BMCheckAtPowerOn "E" (the default) has the FP2200 run its black mark check at power-on.
            Assert.Equal(0x31, ((byte[])args[1])[35]);
            so.Close();
        }

        private static void Read(string devicePath, params byte[] telegram)
        {
            AsyncOutputMonitor.Instance(devicePath).Receive(new Response { Api = Response.ResponseApi.API_READ, ApiResponse = true, ReceiveTelegram = new Telegram(telegram) });
        }

        [Fact]
        public void StatusFramesAndRepliesAreSplitAndApplied()
        {
            var so = (PosPrinterService)PrinterJobTests.Create("rules-frames");
            so.Open();
            AsyncOutputMonitor.Instance("rules-frames").Receive(new Response { Api = Response.ResponseApi.API_IS_POWER, ApiResponse = true });
            so.m_DeviceEnabled = true;   // status changes reach the properties only while enabled
            // A frame whose last byte fails the check is no status (its paper-end bits are not taken); the next
            // one, split over two reads, opens the cover.
            Read("rules-frames", 0x10, 0x00, 0x0C, 0x0E, 0x00, 0x34, 0x00, 0x00);
            Read("rules-frames", 0x0F);
            Assert.False(so.m_comm.RecvData());
            Assert.True(so.CoverOpen);
            Assert.False(so.RecEmpty);
            // The reply to a job's process-ID request ends the send wait once its NUL arrives.
            Read("rules-frames", 0x37, 0x22, 0x20, 0x20);
            Read("rules-frames", 0x20, 0x20, 0x00);
            Assert.True(so.m_comm.RecvData());
            Read("rules-frames", 0x10, 0x00, 0x0F, 0x0F);
            so.m_comm.RecvData();
            Assert.False(so.CoverOpen);
            Assert.True(so.RecEmpty);
            so.m_DeviceEnabled = false;
            so.Close();
        }

        [Fact]
        public void ClaimAndEnableRefuseInTheirErrorStates()
        {
            var so = PrinterJobTests.Create("rules-claim", "      <Property Name=\"PrinterControllerPath\" Value=\"no-such-controller\" />\n");
            Assert.Equal(ErrorCode.Closed, Assert.Throws<PosControlException>(() => so.Claim(0)).ErrorCode);
            so.Open();
            Assert.Equal(ErrorCode.NotClaimed, Assert.Throws<PosControlException>(() => so.DeviceEnabled = true).ErrorCode);
            var other = PrinterJobTests.Create("rules-claim");
            other.Open();
            other.Claim(0);
            Assert.Equal(ErrorCode.Timeout, Assert.Throws<PosControlException>(() => so.Claim(0)).ErrorCode);
            other.Close();
            so.Claim(0);
            // A controller that cannot be started fails the enable after one retry.
            Assert.Equal(ErrorCode.Failure, Assert.Throws<PosControlException>(() => so.DeviceEnabled = true).ErrorCode);
            Assert.False(so.DeviceEnabled);
            so.Close();
        }
    }
}
